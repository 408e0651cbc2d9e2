/*
 * Code-behind for a popup page, typed by its base class to BuyMoreAndSavePopupViewModel.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public partial class BuyMoreAndSavePopup : BasePopupPage<BuyMoreAndSavePopupViewModel>
    {
        public BuyMoreAndSavePopup()
        {
            // Loads the XAML-declared layout; named controls exist only after this call.
            InitializeComponent ();
        }
    }
}
