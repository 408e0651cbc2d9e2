/*
 * Code-behind for a popup page compiled from XAML, whose view model type is passed to the base
 * popup page.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRCodePopupView : BasePopupPage<QRCodePopupViewModel>
    {

        public QRCodePopupView()
        {
            // Builds the controls declared in the XAML, so they exist before anything uses them.
            InitializeComponent();
        }
    }
}
