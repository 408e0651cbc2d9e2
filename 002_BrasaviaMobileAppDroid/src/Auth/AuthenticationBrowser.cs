/*
 * Implements the OIDC client's browser on Android. A hidden-mode request gets no UI: it follows
 * HTTP redirects by hand until the end URL is reached. Any other request opens the start URL
 * through AuthCallbackActivity and waits for the callback link, a cancel or the timeout. Each
 * outcome becomes a BrowserResult type, and an exception is logged and returned as UnknownError
 * instead of thrown.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using IdentityModel.OidcClient.Browser;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Droid.Auth
{
    /// <summary>
    /// The OIDC client's browser: a custom tab for sign-in, and a request without any UI for a hidden call
    /// (the end-session call at logout).
    /// </summary>
    [Preserve(AllMembers = true)]
    public class AuthenticationBrowser : IBrowser, IBrowserExtra
    {
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            try
            {
                if (options.DisplayMode == DisplayMode.Hidden)
                {
                    return await FollowRedirectsAsync(options, cancellationToken);
                }

                var callback = AuthCallbackActivity.OpenAsync(options.StartUrl);
                // The registration lets the caller's token cancel the pending flow. Disposing it
                // after the wait means a later cancel of that token no longer calls Cancel.
                using (cancellationToken.Register(AuthCallbackActivity.Cancel))
                {
                    // Completes with the callback, a cancel, or the options' timeout, whichever is first.
                    if (await Task.WhenAny(callback, Task.Delay(options.Timeout)) != callback)
                    {
                        // Completes the pending task with null so it does not stay open after the
                        // timeout.
                        AuthCallbackActivity.Cancel();
                        return new BrowserResult { ResultType = BrowserResultType.Timeout, Error = "Timeout" };
                    }
                }

                // Null comes from Cancel (the token, TryCancel or a newer OpenAsync), so it maps
                // to UserCancel.
                var url = await callback;
                return url is null
                    ? new BrowserResult { ResultType = BrowserResultType.UserCancel, Error = "UserCancel" }
                    : new BrowserResult { ResultType = BrowserResultType.Success, Response = url };
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.TrackError(e, true);
                return new BrowserResult { ResultType = BrowserResultType.UnknownError, Error = e.Message };
            }
        }

        public void TryCancel() => AuthCallbackActivity.Cancel();

        private static async Task<BrowserResult> FollowRedirectsAsync(BrowserOptions options, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = options.Timeout })
            {
                var url = options.StartUrl;
                // Stops after ten requests or once the URL starts with EndUrl, compared without
                // case. A start URL that already matches is returned without any request.
                for (int i = 0; i < 10 && !url.StartsWith(options.EndUrl, StringComparison.OrdinalIgnoreCase); i++)
                {
                    using (var response = await client.GetAsync(url, cancellationToken))
                    {
                        if (response.Headers.Location is null)
                        {
                            return new BrowserResult { ResultType = BrowserResultType.HttpError, Error = response.StatusCode.ToString() };
                        }
                        url = new Uri(new Uri(url), response.Headers.Location).ToString();
                    }
                }
                return new BrowserResult { ResultType = BrowserResultType.Success, Response = url };
            }
        }
    }
}
