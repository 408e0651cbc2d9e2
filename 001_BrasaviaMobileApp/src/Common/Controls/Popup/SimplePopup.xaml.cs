/*
 * A popup page whose body is supplied through the bindable BodyContent property; the coerce
 * callback places each assigned View into the BodyView container before the value is stored.
 */
namespace Brasavia.Mobile.App.Common.Controls.Popup {
    using Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SimplePopup : BasePopupPage<PopUpPageBaseViewModel> {
        
        public SimplePopup() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// The default is null and binding is two-way; a coerceValue callback, not propertyChanged,
        /// moves the content into BodyView.
        /// </summary>
        public static readonly BindableProperty BodyContentProperty = BindableProperty.Create(
            "BodyContent", 
            typeof(View), 
            typeof(SimplePopup), 
            default(View), 
            propertyChanged: null,
            defaultValueCreator: null,
            propertyChanging: null,
            coerceValue: BodyContentCoerceValue,
            validateValue: null,
            defaultBindingMode: BindingMode.TwoWay);
        
        public View BodyContent
        {
            get => (View)GetValue(BodyContentProperty);
            set => SetValue(BodyContentProperty, value);
        }
        
        private static object BodyContentCoerceValue(BindableObject bindableObject, object value)
        {
            // A null or non-View value is returned unchanged without touching BodyView, so the
            // previous content stays displayed.
            if(bindableObject != null && value is View newContent)
            {
                ((SimplePopup)bindableObject).BodyView.Content = newContent;
            }
            return value;
        }
    }
}
