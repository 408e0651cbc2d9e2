/*
 * Loads the page's XAML markup at run time into this ConnectStoreboxAccountView instance, which is
 * bound to ConnectStoreboxAccountViewModel.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConnectStoreboxAccountView : BaseContentPage<ConnectStoreboxAccountViewModel>
	{
        #region Methods (private)

        private void __InitComponentRuntime()
        {
        	// Parses the XAML tied to this page type and applies it to this instance, building its
        	// element tree.
        	global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Brasavia.Mobile.App.Features.Profile.Pages.ConnectStoreboxAccountView));
        }

        #endregion
	}
}
