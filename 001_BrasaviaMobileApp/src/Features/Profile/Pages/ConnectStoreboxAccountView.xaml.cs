/*
 * Xamarin.Forms page code-behind whose generic base takes the view model type; the constructor
 * only builds the XAML layout.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectStoreboxAccountView : BaseContentPage<ConnectStoreboxAccountViewModel>
    {
        public ConnectStoreboxAccountView()
        {
            // Without this call the page's XAML-declared controls are never created.
            InitializeComponent();
        }
    }
}
