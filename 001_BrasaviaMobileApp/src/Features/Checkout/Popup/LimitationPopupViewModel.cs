/*
 * Popup view model that carries a single warning message text, built on the shared popup base view
 * model.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Checkout.Popup
{
    public class LimitationPopupViewModel : PopUpPageBaseViewModel
    {

        public LimitationPopupViewModel()
        {
        }

        public string WarningMessage { get; set; }
    }
}
