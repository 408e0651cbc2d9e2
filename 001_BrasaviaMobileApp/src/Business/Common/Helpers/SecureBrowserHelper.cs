/*
 * Declares two property holders: secure-browser options with a start URL, and a result with a
 * redirect URL.
 */
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public class SecureBrowserOptions
    {
        public string StartUrl { get; set; }
    }

    public class SecureBrowserResult
    {
        public string RedirectUrl { get; set; }
    }
}
