/*
 * Code-behind for a XAML-compiled settings page typed to HomeSettingsViewModel through its base
 * page.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeSettingsView : BaseContentPage<HomeSettingsViewModel>
    {
        public HomeSettingsView()
        {
            // Builds the controls declared in the XAML markup; named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
