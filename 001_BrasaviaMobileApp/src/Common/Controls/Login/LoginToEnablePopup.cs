using Brasavia.Mobile.App.Common.Controls.Popup;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Login
{
    /// <summary>
    /// A popup holding LoginToEnableControl: a tap closes the popup and the control opens sign-in.
    /// </summary>
    public class LoginToEnablePopup : BasePopupPage<PopUpPageBaseViewModel>
    {
        private readonly LoginToEnableControl _control = new LoginToEnableControl();

        public LoginToEnablePopup()
        {
            var closeOnTap = new TapGestureRecognizer();
            closeOnTap.Tapped += async (s, e) => await PopupNavigation.Instance.RemovePageAsync(this);
            // On the card, beside its own sign-in recognizer: the card takes the tap, not the control around it.
            ((View)_control.Content).GestureRecognizers.Add(closeOnTap);
            Content = new Frame { Content = _control, Margin = new Thickness(16), VerticalOptions = LayoutOptions.Center };
        }

        public string Description
        {
            get => _control.Description;
            set => _control.Description = value;
        }
    }
}
