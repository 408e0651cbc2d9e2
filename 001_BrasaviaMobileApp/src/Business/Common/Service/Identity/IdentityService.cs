using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Exceptions;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Login;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;

namespace Brasavia.Mobile.App.Business.Common.Service.Identity
{
    /// <summary>
    /// Signs in at the identity server (authorization code flow with PKCE) through the browser that
    /// the platform registers. Google, Facebook and Apple first sign in with the platform's login
    /// manager; the token they give is handed on to the identity server together with the provider
    /// (acr_values "idp:{provider}"), which stamps it as the "idp" claim. The caller keeps the tokens
    /// (settings); expirations are in local time.
    /// </summary>
    public class IdentityService : IIdentityService
    {
        public const string Google = "Google";
        public const string Facebook = "Facebook";
        public const string Apple = "Apple";
        public const string IdentityServer = "idsrv";

        private const string ClientId = "brasaviaapp";
        private const string GoogleClientId = "<GOOGLE_WEB_CLIENT_ID>";
        private const string GoogleClientSecret = "<GOOGLE_WEB_CLIENT_SECRET>";

        private readonly IBrowser _browser;
        private readonly IGoogleLoginManager _googleLoginManager;
        private readonly IFacebookLoginManager _facebookLoginManager;
        private readonly IAppleLoginManager _appleLoginManager;
        private readonly IErrorLoggerService _logger;
        private readonly OidcClient _client;

        public IdentityService(
            IBrowser browser,
            IGoogleLoginManager googleLoginManager,
            IFacebookLoginManager facebookLoginManager,
            IAppleLoginManager appleLoginManager,
            IErrorLoggerService logger)
        {
            _browser = browser;
            _googleLoginManager = googleLoginManager;
            _facebookLoginManager = facebookLoginManager;
            _appleLoginManager = appleLoginManager;
            _logger = logger;

            _client = new OidcClient(new OidcClientOptions
            {
                Authority = BrasaviaApiHelper.ID_API_BASE_URL,
                ClientId = ClientId,
                Scope = "openid profile email offline_access",
                RedirectUri = "brasaviaapp://signin-callback",
                PostLogoutRedirectUri = "brasaviaapp://signout-callback",
                Browser = browser
            });
        }

        public bool IsAppleSignInAvailable => _appleLoginManager.IsAvailable;

        /// <summary>
        /// Returns null when the user cancels, in the provider's sign-in or in the browser.
        /// </summary>
        public async Task<BrasaviaIdentityModel> LoginAsync(string identityProvider)
        {
            var parameters = new Dictionary<string, string>();
            if (identityProvider != IdentityServer)
            {
                var externalToken = await LoginWithProviderAsync(identityProvider).ConfigureAwait(false);
                if (externalToken == null)
                    return null;

                parameters["acr_values"] = "idp:" + identityProvider;
                parameters["external_token"] = externalToken;
            }

            LoginResult result;
            try
            {
                result = await _client.LoginAsync(new LoginRequest { FrontChannelExtraParameters = parameters }).ConfigureAwait(false);
            }
            catch (Exception)
            {
                (_browser as IBrowserExtra)?.TryCancel();
                throw;
            }

            if (result.IsError)
            {
                if (result.Error == BrowserResultType.UserCancel.ToString() || result.Error == "access_denied")
                    return null;

                throw new IdentityRequestException($"Sign-in with {identityProvider} failed: {result.Error}");
            }

            return new BrasaviaIdentityModel
            {
                Claims = result.User.Claims.Select(c => new ClaimModel { Type = c.Type, Value = c.Value }).ToList(),
                AccessToken = result.AccessToken,
                RefreshToken = result.RefreshToken,
                IdentityToken = result.IdentityToken,
                AccessTokenExpiration = GetExpiration(result.TokenResponse.ExpiresIn)
            };
        }

        /// <summary>
        /// Signs out of the provider and ends the session at the identity server. Failures are
        /// logged, not thrown: the app has already forgotten the user.
        /// </summary>
        public async Task LogoutAsync(string identityProvider, bool hidden = false, string identityToken = null)
        {
            try
            {
                switch (identityProvider)
                {
                    case Google:
                        await _googleLoginManager.LogoutAsync().ConfigureAwait(false);
                        break;
                    case Facebook:
                        await _facebookLoginManager.LogoutAsync().ConfigureAwait(false);
                        break;
                    case Apple:
                        await _appleLoginManager.LogoutAsync().ConfigureAwait(false);
                        break;
                }

                await _client.LogoutAsync(new LogoutRequest
                {
                    IdTokenHint = identityToken,
                    BrowserDisplayMode = hidden ? DisplayMode.Hidden : DisplayMode.Visible
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
            }
        }

        /// <summary>
        /// Returns null when the refresh fails. A server that does not rotate refresh tokens sends
        /// none back, and the old one stays in use.
        /// </summary>
        public async Task<RefreshResultModel> RefreshAsync(string refreshToken)
        {
            try
            {
                var result = await _client.RefreshTokenAsync(refreshToken).ConfigureAwait(false);
                if (result.IsError)
                {
                    _logger.TrackError(new IdentityRequestException($"Refreshing the access token failed: {result.Error}"));
                    return null;
                }

                return new RefreshResultModel
                {
                    AccessToken = result.AccessToken,
                    RefreshToken = result.RefreshToken ?? refreshToken,
                    AccessTokenExpiration = GetExpiration(result.ExpiresIn)
                };
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                return null;
            }
        }

        /// <summary>
        /// The token the provider's sign-in gives, or null when the user cancelled it. Google's
        /// server auth code is traded for a Google access token first.
        /// </summary>
        private async Task<string> LoginWithProviderAsync(string identityProvider)
        {
            switch (identityProvider)
            {
                case Google:
                    var serverAuthCode = await _googleLoginManager.LoginAsync().ConfigureAwait(false);
                    if (serverAuthCode == null)
                        return null;
                    if (String.IsNullOrWhiteSpace(serverAuthCode))
                        throw new GoogleMissingAuthCodeException("The Google sign-in gave no server auth code");
                    return await GoogleAuthHelper.GetAccessTokenAsync(serverAuthCode, GoogleClientId, GoogleClientSecret).ConfigureAwait(false);
                case Facebook:
                    return await _facebookLoginManager.LoginAsync().ConfigureAwait(false);
                case Apple:
                    return await _appleLoginManager.LoginAsync().ConfigureAwait(false);
                default:
                    throw new UnknownIdentityProviderException($"Unknown identity provider: {identityProvider}");
            }
        }

        /// <summary>
        /// The callers compare the expiration with DateTime.Now, so it is given in local time.
        /// </summary>
        private static DateTime GetExpiration(int expiresIn) => DateTime.Now.AddSeconds(expiresIn);
    }
}
