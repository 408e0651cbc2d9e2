/*
 * Creates the shared Flurl client that the Brasavia customer services use. Its HTTP pipeline runs
 * through an AuthPolicyHandler, which is given two delegates: one reads the stored identity, and
 * the other refreshes the tokens and saves them. Derived services send their requests through
 * BrasaviaAuthClient.
 */
using System.Net.Http;
using Brasavia.Mobile.App.Business.Common.Policies;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Brasavia.Mobile.App.Common.Service.Settings;
using Flurl.Http;
using Flurl.Http.Configuration;

namespace Brasavia.Mobile.App.Business.Common.Service.Customer
{
    public abstract class BaseBrasaviaAuthService
    {
        /// <summary>
        /// Built once per instance in the constructor; every request made through it passes through
        /// the auth policy handler.
        /// </summary>
        protected readonly FlurlClient BrasaviaAuthClient;

        protected BaseBrasaviaAuthService(ISettingsService settings, IIdentityService identityService, IHttpClientFactory factory)
        {
            var authPolicyHandler = new AuthPolicyHandler(
                factory.CreateMessageHandler(),
                async () => await settings.GetIdentityAsync().ConfigureAwait(false),
                async () =>
                {
                    // Reads the identity again at refresh time so that the newest stored refresh
                    // token is the one sent.
                    var identity = await settings.GetIdentityAsync().ConfigureAwait(false);
                    var refreshResult = await identityService.RefreshAsync(identity.RefreshToken).ConfigureAwait(false);
                    if (refreshResult == null)
                    {
                        // A failed refresh leaves the stored identity as it was and passes null
                        // back to the handler.
                        return null;
                    }

                    // Only the token fields come from the refresh result; Claims and IdentityToken
                    // are carried over from the old identity.
                    var updatedIdentity = new BrasaviaIdentityModel
                    {
                        AccessToken = refreshResult.AccessToken,
                        AccessTokenExpiration = refreshResult.AccessTokenExpiration,
                        RefreshToken = refreshResult.RefreshToken,
                        Claims = identity.Claims,
                        IdentityToken = identity.IdentityToken
                    };
                    // The new identity is saved before it is returned, so the read delegate sees
                    // the new access token on its next call.
                    await settings.SetIdentityAsync(updatedIdentity).ConfigureAwait(false);
                    return refreshResult;
                }
            );

            // The Flurl client wraps this HttpClient, so Flurl calls go through the auth handler
            // rather than Flurl's default handler.
            var httpClient = new HttpClient(authPolicyHandler);
            BrasaviaAuthClient = new FlurlClient(httpClient);
        }
    }
}
