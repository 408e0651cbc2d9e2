/*
 * Code-behind for a Xamarin.Forms page typed to ConnectStoreboxAccountViewModel, with its XAML
 * compiled at build time.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.AppShell;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectStoreboxAccountView : BaseContentPage<ConnectStoreboxAccountViewModel>
    {
        public ConnectStoreboxAccountView()
        {
            // Builds the XAML-declared controls, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
