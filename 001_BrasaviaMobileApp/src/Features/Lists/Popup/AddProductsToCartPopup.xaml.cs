/*
 * Popup typed to AddProductsToCartPopupViewModel; its base clears the root menu popup and
 * dismisses the keyboard on disappearing.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;

using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Lists.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddProductsToCartPopup : BasePopupPage<AddProductsToCartPopupViewModel>
    {
        public AddProductsToCartPopup()
        {
            InitializeComponent();
        }
    }
}
