/*
 * XAML-backed StackLayout exposing one bindable boolean, IsReadonly, which defaults to false and
 * flows one way from a binding source into the control.
 */
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicesControl : StackLayout
    {
        /// <summary>
        /// Bindings and styles call SetValue directly, so any logic added to the IsReadonly wrapper
        /// would be skipped for bound values.
        /// </summary>
        public static readonly BindableProperty IsReadonlyProperty = BindableProperty.Create(
            nameof(IsReadonly),
            typeof(bool),
            typeof(ServicesControl),
            false,
            BindingMode.OneWay);


        public ServicesControl()
        {
            InitializeComponent();
        }


        public bool IsReadonly
        {
            get => (bool) GetValue(IsReadonlyProperty);
            set => SetValue(IsReadonlyProperty, value);
        }
    }
}
