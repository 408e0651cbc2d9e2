/*
 * Popup page whose generic base takes SelectWishListPopupViewModel as its view model type; its
 * layout comes from the paired XAML.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Features.Lists.Controls;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectWishListPopup : BasePopupPage<SelectWishListPopupViewModel>
    {
        public SelectWishListPopup()
        {
            // Builds the controls from the XAML, which is compiled at build time.
            InitializeComponent();
        }
    }
}
