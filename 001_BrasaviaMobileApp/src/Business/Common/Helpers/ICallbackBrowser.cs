/*
 * Declares one async call that opens a secure browser and returns its result.
 */
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public interface ICallbackBrowser
    {
        Task<SecureBrowserResult> InvokeAsync(SecureBrowserOptions options);
    }
}
