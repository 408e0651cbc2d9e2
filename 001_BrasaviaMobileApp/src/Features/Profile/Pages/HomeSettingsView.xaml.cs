/*
 * Page typed to HomeSettingsViewModel through BaseContentPage; its constructor only loads the XAML
 * layout.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public partial class HomeSettingsView : BaseContentPage<HomeSettingsViewModel>
    {
        public HomeSettingsView()
        {
            InitializeComponent();
        }
    }
}
