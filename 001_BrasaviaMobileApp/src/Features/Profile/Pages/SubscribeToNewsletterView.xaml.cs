/*
 * Code-behind for a Xamarin.Forms page whose generic base takes SubscribeToNewsletterViewModel;
 * its XAML is compiled at build time.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubscribeToNewsletterView : BaseContentPage<SubscribeToNewsletterViewModel>
    {
        public SubscribeToNewsletterView()
        {
            // Builds the controls declared in the page's XAML; named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
