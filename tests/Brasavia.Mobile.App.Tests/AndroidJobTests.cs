using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.ActionSheet;
using Brasavia.Mobile.App.Common.Service.AppStore;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Notifications;
using Brasavia.Mobile.App.Droid.HttpPolicies;
using Brasavia.Mobile.App.Features.Login;
using Com.Google.Android.Play.Core.Review;
using Firebase.Analytics;
using GalaSoft.MvvmLight.Ioc;
using IdentityModel.OidcClient.Browser;
using Xamarin.Facebook.AppEvents;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    /// <summary>
    /// Tests of the services the Android bootstrapper registers. Each test reads AppHarness.Shared
    /// first, so the shared harness exists before the container or platform is used.
    /// </summary>
    public class AndroidJobTests
    {
        [Fact]
        public void Every_service_the_platform_bootstrapper_registers_resolves()
        {
            // The discard only forces the read of AppHarness.Shared. Without it, SimpleIoc could
            // be queried before anything is registered.
            _ = AppHarness.Shared;
            var types = new[] { typeof(Flurl.Http.Configuration.IHttpClientFactory), typeof(ILocalizeService), typeof(IBrowser), typeof(ICallbackBrowser),
                typeof(IFacebookLoginManager), typeof(IGoogleLoginManager), typeof(IAppleLoginManager), typeof(IFirebaseAnalyticsService),
                typeof(IFacebookAnalyticsService), typeof(INotificationsService), typeof(INativeUIService), typeof(IKeyboardHelper),
                typeof(IActionSheetService), typeof(IAppStoreService) };

            // Every listed type must resolve to a non-null instance from the default container.
            Assert.All(types, t => Assert.NotNull(SimpleIoc.Default.GetInstance(t)));
            // All Flurl calls go through the global factory, so it must be the Android Polly
            // factory.
            Assert.IsType<AndroidPollyHttpClientFactory>(Flurl.Http.FlurlHttp.GlobalSettings.HttpClientFactory);
        }

        [Fact]
        public void Device_culture_picks_the_default_market_and_a_market_language_sets_the_culture()
        {
            _ = AppHarness.Shared;
            // A Java locale uses an underscore and a .NET culture name uses a hyphen, so "nb_NO"
            // is compared as "nb-NO".
            var device = Java.Util.Locale.Default.ToString().Replace("_", "-");
            Assert.Equal(device, SimpleIoc.Default.GetInstance<ILocalizeService>().GetCurrentCultureInfo());

            var service = ViewModelLocator.MarketLanguageService;
            // This is captured so the finally block restores it, and later tests in the same
            // process do not run in "nb".
            var before = CultureInfo.CurrentUICulture.Name;
            try
            {
                service.SetMarketLanguage("nb");
                // Setting the market language must change both the formatting culture and the UI
                // culture.
                Assert.Equal(("nb", "nb"), (CultureInfo.CurrentCulture.Name, CultureInfo.CurrentUICulture.Name));
            }
            finally
            {
                service.SetMarketLanguage(before);
            }
        }

        [Fact]
        public void Tracked_events_reach_firebase_and_facebook_with_the_purchase_currency()
        {
            _ = AppHarness.Shared;
            // The chain the release build registers (the debug build tracks to the debug sink only).
            var analytics = new CombinedAnalyticsService(new FirebaseAnalyticsLogService(SimpleIoc.Default.GetInstance<IFirebaseAnalyticsService>()),
                new FacebookAnalyticsLogService(SimpleIoc.Default.GetInstance<IFacebookAnalyticsService>()), new AppCenterAnalytics());
            // The purchase is 237 NOK. Facebook is expected to fold the currency into the event
            // name ("fb_mobile_purchase:NOK") and carry 237 as valueToSum.
            var purchase = new AnalyticsEvent(AnalyticsEventName.Purchase) { { AnalyticsParameter.Value, 237d }, { AnalyticsParameter.Currency, "NOK" } };
            purchase.Items.Add(new AnalyticsEventItem("1234567", "Oil", null));

            analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.CompleteTutorial));
            analytics.TrackEvent(purchase);

            // The recorded logs are shared by every test in the process, so only the last two
            // entries, the events tracked here, are compared.
            Assert.Equal(new[] { "tutorial_complete", "purchase" }, FirebaseAnalytics.Logged.TakeLast(2).Select(e => e.name));
            Assert.Equal("NOK", FirebaseAnalytics.Logged.Last().parameters.GetString("currency"));
            var facebook = AppEventsLogger.Logged.TakeLast(2).ToList();
            Assert.Equal(("fb_mobile_tutorial_completion", "fb_mobile_purchase:NOK", 237d), (facebook[0].name, facebook[1].name, facebook[1].valueToSum));
        }

        [Fact]
        public void A_second_action_sheet_gives_the_first_caller_its_cancel_text()
        {
            _ = AppHarness.Shared;
            // Both tasks are assigned inside the main-thread callback and are read only after Pump
            // has run it.
            Task<string> first = null, second = null;
            try
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    first = AppHarness.CurrentPage.DisplayCustomActionSheet("Sort", "Close", null, "Name", "Price");
                    // Opening a second sheet while the first is open completes the first with its
                    // cancel text, "Close".
                    second = AppHarness.CurrentPage.DisplayCustomActionSheet("Share", "Cancel", null, "Mail", "Message");
                });
                // Pump runs the queued main-thread work. Before it, first and second are still
                // null.
                AppHarness.Pump();
                Assert.Equal(TaskStatus.RanToCompletion, first.Status);
                Assert.Equal("Close", first.Result);

                AppHarness.AnswerSheet("Message");
                Assert.Equal("Message", second.Result);
            }
            finally
            {
                // Cancels any alert dialog still showing, so later tests do not find it on screen.
                Dialog.Showing.OfType<AlertDialog>().ToList().ForEach(d => d.Cancel());
            }
        }

        [Fact]
        public void Store_review_page_opens_the_store_and_the_in_app_review_ends_without_a_review()
        {
            _ = AppHarness.Shared;
            var store = ViewModelLocator.AppStoreService;

            store.OpenStoreReviewPage();
            AppHarness.Pump();
            Assert.StartsWith("market://details?id=", ActivityManager.OpenedElsewhere.Last().Data.ToString());

            // The counter is shared across tests, so it is read before the call. Exactly one
            // review flow must be requested.
            var asked = ReviewManagerFactory.ReviewFlowsRequested;
            var review = store.RequestReviewAsync(false);
            AppHarness.Until(() => review.IsCompleted, 5);
            Assert.Equal(asked + 1, ReviewManagerFactory.ReviewFlowsRequested);
        }

        [Fact]
        public void A_notification_channel_blocked_on_the_device_turns_the_switch_back_off()
        {
            _ = AppHarness.Shared;
            var service = SimpleIoc.Default.GetInstance<INotificationsService>();
            service.Enable();
            var manager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
            // Blocks the "default" channel the way the system settings would, after the app has
            // enabled notifications.
            manager.GetNotificationChannel("default").Importance = NotificationImportance.None;
            var vm = SimpleIoc.Default.GetInstanceWithoutCaching<Features.Profile.Pages.NotificationSettingsViewModel>();
            // Because the channel is blocked, turning the switch on must fall back to off, and the
            // service must also report disabled.
            vm.Enabled = true;

            Assert.False(vm.Enabled || service.CheckIfEnabled());
            // Leaves notifications disabled for the tests that follow.
            service.Disable();
        }
    }
}
