/*
 * Page class typed by its generic base to EditProfileViewModel; its constructor only loads the
 * paired XAML.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.EditProfile
{
    public partial class EditProfileView : BaseContentPage<EditProfileViewModel>
    {
        public EditProfileView()
        {
            // Builds the controls declared in the XAML; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
