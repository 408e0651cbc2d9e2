/*
 * A content view that routes two bindable view properties into child containers declared in its
 * markup: ToolbarContent fills RightView and BodyContent fills BodyView, both inside the coerce
 * callbacks run on each set.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brasavia.Mobile.App.Features.AppShell;

namespace Brasavia.Mobile.App.Common.Controls.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransparentFakeNavigationBar : ContentView
    {

        public View ToolbarContent
        {
            get { return (View)GetValue(ToolbarContentProperty); }
            set { SetValue(ToolbarContentProperty, value); }
        }
        public static readonly BindableProperty ToolbarContentProperty = BindableProperty.Create(nameof(ToolbarContent), typeof(View), typeof(TransparentFakeNavigationBar), defaultBindingMode: BindingMode.OneWay, coerceValue: (bindableObject, value) =>
        {
            // Only a View is placed, so setting null leaves the container's previous content
            // shown.
            if (bindableObject != null && value is View view)
            {
                ((TransparentFakeNavigationBar)bindableObject).RightView.Content = view;
            }
            // The value is returned unchanged, so coercion only routes it and never alters what is
            // stored.
            return value;
        });
        public View BodyContent
        {
            get { return (View)GetValue(BodyContentProperty); }
            set { SetValue(BodyContentProperty, value); }
        }
        public static readonly BindableProperty BodyContentProperty = BindableProperty.Create(nameof(BodyContent), typeof(View), typeof(TransparentFakeNavigationBar), defaultBindingMode: BindingMode.OneWay, coerceValue: (bindableObject, value) =>
        {
            // Same routing as ToolbarContent, targeting BodyView.
            if (bindableObject != null && value is View view)
            {
                ((TransparentFakeNavigationBar)bindableObject).BodyView.Content = view;
            }
            return value;
        });

        public TransparentFakeNavigationBar()
        {
            // Creates RightView and BodyView, which the coerce callbacks dereference.
            InitializeComponent();
        }

    }
}
