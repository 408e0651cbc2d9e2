/*
 * Xamarin.Forms page whose base class is typed with NotificationSettingsViewModel; its XAML is
 * compiled at build time.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationSettingsView : BaseContentPage<NotificationSettingsViewModel>
    {
        public NotificationSettingsView()
        {
            // Builds the controls declared in XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
