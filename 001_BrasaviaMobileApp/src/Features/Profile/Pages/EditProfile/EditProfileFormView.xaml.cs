/*
 * Code-behind for a XAML-compiled page whose base class ties it to EditProfileFormViewModel.
 */
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.EditProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfileFormView : Common.BaseContentPage<EditProfileFormViewModel>
    {
        public EditProfileFormView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
