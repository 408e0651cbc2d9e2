/*
 * A sign-in page view model that shows a button for each identity provider only when the app
 * content service reports no limitation for it, and runs an OpenID Connect login when one is
 * tapped. A login stores the identity in Settings, then looks up or links the customer. With a
 * customer, it stores it, records a login event and leaves the page. Without one, it opens the
 * create-account page for the same provider. Errors are logged or shown as a message rather than
 * rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.AppContent;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl.Http;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile
{
    /// <summary>
    /// Shell navigation fills CreateAccount from the "createaccount" query parameter, which in turn
    /// sets CreateMode.
    /// </summary>
    [QueryProperty(nameof(CreateAccount), "createaccount")]
    public class SignInViewModel : PageBaseViewModel
    {
        #region Fields
        private readonly IIdentityService _identityService;
        private readonly ICustomerService _customerService;
        private readonly IAppContentService _appContentService;

        private string _createAccount;
        private bool _createMode;
        private bool _isGoogleSignInAvailable;
        private bool _isFacebookSignInAvailable;
        private bool _isAppleSignInAvailable;
        private bool _isIdSrvSignInAvailable;

        private TapCommand _signInFacebook;
        private TapCommand _signInGoogle;
        private TapCommand _signInApple;
        private TapCommand _signInIdSrv;
        private TapCommand _continueWithoutLogin;
        #endregion Fields


        #region Constructors
        public SignInViewModel(IIdentityService identityService, ICustomerService customerService, IAppContentService appContentService)
        {
            _identityService = identityService;
            _customerService = customerService;
            _appContentService = appContentService;

            Title = AppResources.SignInView_Title;
        }
        #endregion Constructors


        #region Properties
        public string MyBrasaviaTextSource => AssetsHelper.GetMyBrasaviaBlueInlineImage(Settings.SelectedLanguageCode);

        public double MyBrasaviaImageWidth => AssetsHelper.GetMyBrasaviaBlueInlineImageWidth(Settings.SelectedLanguageCode);

        public string CreateAccount
        {
            get => _createAccount;
            set
            {
                _createAccount = value;
                // Boolean.Parse accepts only "true" or "false" in any letter case, with
                // surrounding spaces allowed; null or any other text throws here instead of
                // leaving CreateMode unchanged.
                CreateMode = Boolean.Parse(value);
            }
        }

        public bool CreateMode
        {
            get => _createMode;
            set => Set(ref _createMode, value);
        }

        public bool IsGoogleSignInAvailable
        {
            get => _isGoogleSignInAvailable;
            set => Set(ref _isGoogleSignInAvailable, value);
        }

        public bool IsFacebookSignInAvailable
        {
            get => _isFacebookSignInAvailable;
            set => Set(ref _isFacebookSignInAvailable, value);
        }

        public bool IsAppleSignInAvailable
        {
            get => _isAppleSignInAvailable;
            set => Set(ref _isAppleSignInAvailable, value);
        }

        public bool IsIdSrvSignInAvailable
        {
            get => _isIdSrvSignInAvailable;
            set => Set(ref _isIdSrvSignInAvailable, value);
        }

        /// <summary>
        /// This is recomputed from the selected market on every read and raises no change
        /// notification of its own.
        /// </summary>
        public bool ShowMobiltBankIdImage => MarketLanguageService.IsSweden(Settings.SelectedMarket);
        #endregion Properties


        #region Commands
        /// <summary>
        /// Each command is created on first access and then cached. The provider string is the same
        /// key RefreshAsync uses to query that provider's limitation.
        /// </summary>
        public TapCommand SignInFacebook => _signInFacebook ??= new TapCommand(async () => await StartOpenIdConnectLoginAsync("Facebook").ConfigureAwait(false));

        public TapCommand SignInGoogle => _signInGoogle ??= new TapCommand(async () => await StartOpenIdConnectLoginAsync("Google").ConfigureAwait(false));

        public TapCommand SignInApple => _signInApple ??= new TapCommand(async () => await StartOpenIdConnectLoginAsync("Apple").ConfigureAwait(false));

        public TapCommand SignInIdSrv => _signInIdSrv ??= new TapCommand(async () => await StartOpenIdConnectLoginAsync("idsrv").ConfigureAwait(false));

        /// <summary>
        /// Skipping login takes the same exit path as a successful login.
        /// </summary>
        public TapCommand ContinueWithoutLogin => _continueWithoutLogin ??= new TapCommand(NavigateBack);
        #endregion Commands


        #region Command Actions
        /// <summary>
        /// Runs on the UI thread. While the shell is in the boarding flow, it ends that flow
        /// instead of popping the navigation stack.
        /// </summary>
        private void NavigateBack()
        {
            Dispatcher.RunOnUiThread(async () =>
            {
                if (App.AppShell.InBoarding)
                {
                    await App.AppShell.LeaveBoardingAsync().ConfigureAwait(false);
                }
                else
                {
                    await NavigationHelper.NavigateBackAsync().ConfigureAwait(false);
                }
            });
        }


        private async Task StartOpenIdConnectLoginAsync(string identityProvider)
        {
            try
            {
                var identity = await _identityService.LoginAsync(identityProvider).ConfigureAwait(false);
                // A null identity or a missing username is treated as an aborted login, so nothing
                // is stored and the page stays open.
                if (identity?.Username == null)
                {
                    // This occurs when the user aborts the log on
                    return;
                }

                // The identity is saved before the customer calls, which take no arguments of
                // their own.
                await Settings.SetIdentityAsync(identity).ConfigureAwait(false);

                BrasaviaCustomerModel customer = null;
                try
                {
                    customer = await _customerService.GetBrasaviaCustomerByUsernameAsync().ConfigureAwait(false);
                    // Linking is tried only when the username lookup returns null.
                    customer ??= await _customerService.LinkRelatedCustomerAsync().ConfigureAwait(false);
                }
                catch (FlurlHttpException)
                {
                    // After an HTTP failure or any other error, customer stays null, so the user
                    // is still sent on to the create-account page.
                    ShowWebServiceExceptionMessage();
                }
                catch (Exception ex)
                {
                    Logger.TrackError(ex);
                }

                // No customer was found or linked, so the user is sent to create an account with
                // the provider they just used.
                if (customer == null)
                {
                    Dispatcher.RunOnUiThread(async () =>
                    {
                        await NavigationHelper.NavigateToCreateAccountPageAsync(identityProvider).ConfigureAwait(false);
                    });

                    return;
                }

                await Settings.SetCustomerAsync(customer).ConfigureAwait(false);
                // The method recorded is the provider reported on the returned identity, not the
                // string that was passed in.
                Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.Login) { { AnalyticsParameter.Method, identity.IdentityProvider } });

                NavigateBack();
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
            }
        }
        #endregion Command Actions


        #region Methods
        /// <summary>
        /// The refresh runs only until the page has loaded, so returning to the page does not query
        /// the limitations again.
        /// </summary>
        protected override void WhenEnter()
        {
            if (!IsLoaded)
            {
                Refresh.Execute(null);
            }
        }

        protected override void WhenLeave()
        {
        }

        /// <summary>
        /// The four limitation lookups run one after another. A non-null result means the provider
        /// is limited and its button is hidden. Any exception is swallowed and leaves the flags at
        /// their previous values; since they start false, a failed first load shows no provider
        /// buttons.
        /// </summary>
        protected override async Task RefreshAsync(object parameter)
        {
            try
            {
                AppLimitationModel googleLimitation;
                AppLimitationModel facebookLimitation;
                AppLimitationModel appleLimitation;
                AppLimitationModel idSrvLimitation;

                var cancellationToken = CancellationToken.None;
                googleLimitation = await _appContentService.GetAppLimitationAsync("Google", Settings.SelectedMarket, Settings.SelectedLanguageCode, cancellationToken).ConfigureAwait(false);
                facebookLimitation = await _appContentService.GetAppLimitationAsync("Facebook", Settings.SelectedMarket, Settings.SelectedLanguageCode, cancellationToken).ConfigureAwait(false);
                appleLimitation = await _appContentService.GetAppLimitationAsync("Apple", Settings.SelectedMarket, Settings.SelectedLanguageCode, cancellationToken).ConfigureAwait(false);
                idSrvLimitation = await _appContentService.GetAppLimitationAsync("idsrv", Settings.SelectedMarket, Settings.SelectedLanguageCode, cancellationToken).ConfigureAwait(false);

                // The flags are bound to the view, so they are set on the UI thread.
                Dispatcher.RunOnUiThread(() =>
                {
                    IsGoogleSignInAvailable = googleLimitation == null;
                    IsFacebookSignInAvailable = facebookLimitation == null;
                    // Apple also needs the identity service to report that Apple sign-in is
                    // available on this device. For example, an unavailable service with a null
                    // limitation still hides the button.
                    IsAppleSignInAvailable = _identityService.IsAppleSignInAvailable && appleLimitation == null;
                    IsIdSrvSignInAvailable = idSrvLimitation == null;
                });
            }
            catch
            {
            }
        }
        #endregion Methods
    }
}
