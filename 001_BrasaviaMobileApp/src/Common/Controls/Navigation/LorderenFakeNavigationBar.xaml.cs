/*
 * A content view that copies whatever view is assigned to BodyContent into its BodyView element,
 * doing the copy inside the property's coerce callback rather than in a change handler.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Panels;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LorderenFakeNavigationBar : ContentView
    {
        /// <summary>
        /// The default is null and binding is one-way; the coerce callback is the only code that
        /// routes a value to BodyView.
        /// </summary>
        public static readonly BindableProperty BodyContentProperty = BindableProperty.Create(nameof(BodyContent), typeof(View), typeof(LorderenFakeNavigationBar), null, BindingMode.OneWay, null, null, null, BodyContentCoerceValue, null);

        public View BodyContent
        {
            get { return (View)GetValue(BodyContentProperty); }
            set { SetValue(BodyContentProperty, value); }
        }

        public LorderenFakeNavigationBar()
        {
            InitializeComponent();
        }

        private static object BodyContentCoerceValue(BindableObject bindableObject, object value)
        {
            // Null or non-View values skip the assignment, so BodyView keeps its earlier content.
            if (bindableObject is LorderenFakeNavigationBar navigationBar && value is View view)
            {
                navigationBar.BodyView.Content = view;
            }

            // Returned unchanged, so coercion never alters the stored property value.
            return value;
        }
    }
}
