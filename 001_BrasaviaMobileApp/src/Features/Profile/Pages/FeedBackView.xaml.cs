/*
 * Code-behind for a XAML page typed to FeedBackViewModel through BaseContentPage; the markup is
 * compiled at build time.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.Profile.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedBackView : BaseContentPage<FeedBackViewModel>
    {
        public FeedBackView()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
