/*
 * Registers the Android implementations of the app's platform services in the shared SimpleIoc
 * container. These are the HTTP client factory, localization, the browsers used for sign-in, the
 * social login managers, analytics, notifications, native UI, keyboard, action sheet and app store
 * services. MainActivity registers this class as the IPlatformBootstrapper.
 */
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.ActionSheet;
using Brasavia.Mobile.App.Common.Service.AppStore;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Notifications;
using Brasavia.Mobile.App.Droid.Auth;
using Brasavia.Mobile.App.Droid.Auth.Login;
using Brasavia.Mobile.App.Droid.HttpPolicies;
using Brasavia.Mobile.App.Droid.Services;
using Brasavia.Mobile.App.Features.Login;
using Flurl.Http.Configuration;
using GalaSoft.MvvmLight.Ioc;
using IdentityModel.OidcClient.Browser;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Droid
{
    [Preserve(AllMembers = true)]
    public class PlatformBootstrapper : IPlatformBootstrapper
    {
        /// <summary>
        /// Each of the fourteen Register calls maps an interface to its Android class; SimpleIoc
        /// creates the instance lazily on the first resolve and reuses it for later resolves.
        /// </summary>
        public void Init()
        {
            // AndroidPollyHttpClientFactory supplies the clients that Flurl requests through this
            // interface.
            SimpleIoc.Default.Register<IHttpClientFactory, AndroidPollyHttpClientFactory>();
            SimpleIoc.Default.Register<ILocalizeService, LocalizeService>();
            SimpleIoc.Default.Register<IBrowser, AuthenticationBrowser>();
            SimpleIoc.Default.Register<ICallbackBrowser, CallbackBrowser>();
            SimpleIoc.Default.Register<IFacebookLoginManager, FacebookLoginManager>();
            SimpleIoc.Default.Register<IGoogleLoginManager, GoogleLoginManager>();
            SimpleIoc.Default.Register<IAppleLoginManager, AppleLoginManager>();
            SimpleIoc.Default.Register<IFirebaseAnalyticsService, FirebaseAnalyticsService>();
            SimpleIoc.Default.Register<IFacebookAnalyticsService, FacebookAnalyticsService>();
            SimpleIoc.Default.Register<INotificationsService, NotificationService>();
            SimpleIoc.Default.Register<INativeUIService, NativeUIService>();
            SimpleIoc.Default.Register<IKeyboardHelper, DroidKeyboardHelper>();
            SimpleIoc.Default.Register<IActionSheetService, ActionSheetService>();
            SimpleIoc.Default.Register<IAppStoreService, AppStoreService>();
        }
    }
}
