/*
 * Code-behind for a XAML page compiled at build time, with its base class typed to
 * CreateStoreboxAccountViewModel.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateStoreboxAccountView : BaseContentPage<CreateStoreboxAccountViewModel>
    {
        public CreateStoreboxAccountView()
        {
            // Builds the controls declared in the page's XAML; they stay null until this runs.
            InitializeComponent();
        }
    }
}
