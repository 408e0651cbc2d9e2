/*
 * Code-behind for the profile page, a compiled XAML page bound by type to ProfileViewModel.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : BaseContentPage<ProfileViewModel>
    {
        public ProfileView()
        {
            // Builds the controls declared in the XAML; they cannot be used before this call.
            InitializeComponent();
        }
    }
}
