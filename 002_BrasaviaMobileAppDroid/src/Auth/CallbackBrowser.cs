using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Droid.Auth
{
    /// <summary>
    /// Opens the start url in a custom tab; the result holds the brasaviaapp:// link the page ended on, or a
    /// null RedirectUrl when the flow was cancelled.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class CallbackBrowser : ICallbackBrowser
    {
        public async Task<SecureBrowserResult> InvokeAsync(SecureBrowserOptions options)
        {
            return new SecureBrowserResult { RedirectUrl = await AuthCallbackActivity.OpenAsync(options.StartUrl) };
        }
    }
}
