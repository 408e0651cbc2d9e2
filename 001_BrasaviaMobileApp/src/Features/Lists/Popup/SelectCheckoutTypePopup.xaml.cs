/*
 * Code-behind for a compiled XAML popup page, tied to its view model type through the generic base
 * class.
 */
namespace Brasavia.Mobile.App.Features.Lists.Popup
{
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SelectCheckoutTypePopup : Brasavia.Mobile.App.Common.Controls.Popup.BasePopupPage<SelectCheckoutTypePopupViewModel> {
        
        public SelectCheckoutTypePopup() {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            this.InitializeComponent();
        }
    }
}
