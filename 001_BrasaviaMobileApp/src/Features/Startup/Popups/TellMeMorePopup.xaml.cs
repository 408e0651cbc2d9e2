/*
 * Popup page whose content is defined entirely in its paired XAML, typed to the base popup view
 * model.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Localization;

using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;

using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Startup.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TellMeMorePopup : BasePopupPage<PopUpPageBaseViewModel>
    {

        public TellMeMorePopup()
        {
            // Builds the XAML-declared controls, which the class attribute compiles at build time.
            this.InitializeComponent();
        }
    }
}
