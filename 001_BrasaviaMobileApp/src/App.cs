/*
 * Sets up the application shell and offers static helpers that the rest of the app calls for
 * alerts and external actions. The constructor enables experimental controls, runs the
 * registrations and then installs an AppShell as the main page. The alert helpers substitute
 * localized defaults for empty text and show the alert through the main thread or the dispatcher.
 * The browser, launcher, email and phone helpers log and swallow exceptions, and the browser and
 * launcher helpers are throttled through static timestamps. The lifecycle overrides track
 * analytics, restore the saved language on start, flush caches before sleep and broadcast suspend
 * and resume messages.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Features.AppShell.Messages;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        #region Fields

        /// <summary>
        /// Time of the last accepted open for each helper, shared by all callers. Both start at
        /// DateTime.MinValue, so the first call always passes the one-second check.
        /// </summary>
        private static DateTime _lastOpenBrowserExecution;
        private static DateTime _lastOpenLauncherExecution;

        #endregion

        #region Properties

        /// <summary>
        /// The `as` cast yields null if MainPage holds anything other than an AppShell.
        /// </summary>
        public static AppShell AppShell => Current.MainPage as AppShell;

        #endregion

        #region Constructors

        public App()
        {
            Device.SetFlags(new[] { "CarouselView_Experimental", "IndicatorView_Experimental" });

            InitializeComponent();

            // Called before AppShell is constructed, so this registration step comes ahead of the
            // shell being created.
            Registrations.Start("Brasavia.Mobile.App");

            MainPage = new AppShell();
        }

        #endregion

        #region Alert Messages

        /// <summary>
        /// A null or empty subject or message falls back to a localized default. The alert is
        /// queued on the main thread without being awaited, so this method returns before the user
        /// dismisses it.
        /// </summary>
        public static void ShowErrorAlert(string subject, string message)
        {
            if (string.IsNullOrEmpty(subject))
            {
                subject = AppResources.Alert_Title_UnexpectedError;
            }

            if (string.IsNullOrEmpty(message))
            {
                message = AppResources.Alert_Message_UnexpectedError;
            }

            Device.BeginInvokeOnMainThread(() =>
                Current.MainPage.DisplayAlert(subject, message, AppResources.Alert_OK));
        }

        /// <summary>
        /// Same as the overload above but shows no title.
        /// </summary>
        public static void ShowErrorAlert(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                message = AppResources.Alert_Message_UnexpectedError;
            }

            Device.BeginInvokeOnMainThread(() =>
                Current.MainPage.DisplayAlert(null, message, AppResources.Alert_OK));
        }

        /// <summary>
        /// Awaitable variant: it awaits the dispatcher call that shows the alert, unlike the
        /// fire-and-forget overloads above.
        /// </summary>
        public static async Task ShowErrorAlertAsync(string subject, string message)
        {
            if (string.IsNullOrEmpty(subject))
            {
                subject = AppResources.Alert_Title_UnexpectedError;
            }

            if (string.IsNullOrEmpty(message))
            {
                message = AppResources.Alert_Message_UnexpectedError;
            }

            await ViewModelLocator.Dispatcher.RunOnUiThreadAsync(async () =>
                await Current.MainPage.DisplayAlert(subject, message, AppResources.Alert_OK));
        }

        /// <summary>
        /// Always shows the same localized technical-difficulties text with no title, whatever
        /// error led here.
        /// </summary>
        public static async Task ShowWebServiceExceptionMessage()
        {
            await ViewModelLocator.Dispatcher.RunOnUiThreadAsync(async () =>
                await Current.MainPage.DisplayAlert(null,
                    AppResources.BasePageViewModel_WeAreCurrentlyExperiencesTechnicalDifficultiesPleaseTryAgainShortly,
                    AppResources.Alert_OK));
        }

        public static async Task ShowErrorAlertAsync(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                message = AppResources.Alert_Message_UnexpectedError;
            }

            await ViewModelLocator.Dispatcher.RunOnUiThreadAsync(async () =>
                await Current.MainPage.DisplayAlert(null, message, AppResources.Alert_OK));
        }

        #endregion

        public static async Task OpenBrowserAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                return;
            }

            // Drops repeated calls inside one second. For example, a call 700 ms after the last
            // accepted one is ignored, while a call 1300 ms after it proceeds. Because the check
            // uses local DateTime.Now, a clock change can shift this window.
            if (DateTime.Now - _lastOpenBrowserExecution < TimeSpan.FromMilliseconds(1000))
            {
                return;
            }

            // The timestamp is stored before the open is attempted, so a failed open still blocks
            // retries for a second.
            _lastOpenBrowserExecution = DateTime.Now;

            try
            {
                ViewModelLocator.Logger.DebugPrint(uri);
                await Browser.OpenAsync(uri, new BrowserLaunchOptions { LaunchMode = BrowserLaunchMode.SystemPreferred });
            }
            catch (Exception e)
            {
                // Errors are only logged, and the caller sees a completed task.
                ViewModelLocator.Logger.DebugPrint($"{e}");
            }
        }

        public static async Task OpenLauncherAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                return;
            }

            // Uses its own timestamp, so a recent browser open does not block a launcher open.
            if (DateTime.Now - _lastOpenLauncherExecution < TimeSpan.FromMilliseconds(1000))
            {
                return;
            }

            _lastOpenLauncherExecution = DateTime.Now;

            try
            {
                ViewModelLocator.Logger.DebugPrint(uri);
                // The boolean result of TryOpenAsync is ignored.
                await Launcher.TryOpenAsync(uri);
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.DebugPrint($"{e}");
            }
        }

        /// <summary>
        /// Not throttled. A null or empty recipient list returns without composing anything.
        /// </summary>
        public static async Task OpenEmailAsync(string subject = "", string body = "", params string[] recipients)
        {
            if (recipients == null || !recipients.Any())
            {
                return;
            }

            try
            {
                ViewModelLocator.Logger.DebugPrint("Subject: " + subject + ", Recipients: " + string.Join(",", recipients));
                await Email.ComposeAsync(subject, body, recipients);
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.DebugPrint($"{e}");
            }
        }

        /// <summary>
        /// Runs synchronously and returns a completed task so callers can await it like the other
        /// helpers. Any errors are logged.
        /// </summary>
        public static Task OpenPhoneAsync(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                return Task.CompletedTask;
            }

            try
            {
                ViewModelLocator.Logger.DebugPrint(number);
                PhoneDialer.Open(number);
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.DebugPrint($"{e}");
            }

            return Task.CompletedTask;
        }

        #region override methods

        protected override void OnStart()
        {
            // Configure AppCenter
            if (ViewModelLocator.Analytics is AppCenterAnalytics || ViewModelLocator.Logger is AppCenterLogger)
            {
                // Configuration runs before the start event is tracked below.
                AppCenterConfiguration.Init();
            }

            ViewModelLocator.Analytics.Track("App started", AnalyticsAreas.AppLifecycle, AnalyticsSeverity.Normal);

            // A null or empty stored code leaves the current market language unchanged.
            var lastSelectedLanguageCode = ViewModelLocator.Settings.SelectedLanguageCode;

            if (!string.IsNullOrEmpty(lastSelectedLanguageCode))
            {
                ViewModelLocator.MarketLanguageService.SetMarketLanguage(lastSelectedLanguageCode);
            }
        }

        protected override void OnSleep()
        {
            ViewModelLocator.Analytics?.Track("App sleep", AnalyticsAreas.AppLifecycle, AnalyticsSeverity.Normal);

            // Flushes all four caches concurrently and blocks the sleep callback until the merged
            // sequence completes.
            new[] { BlobCache.LocalMachine, BlobCache.Secure, BlobCache.UserAccount, BlobCache.InMemory }
                .Select(x => x.Flush())
                .Merge()
                .Select(_ => System.Reactive.Unit.Default)
                .Wait();

            // Sent only after the caches have been flushed.
            Messenger.Default.Send(new AppSuspendedMessage(this));
        }

        protected override void OnResume()
        {
            ViewModelLocator.Analytics?.Track("App resumed", AnalyticsAreas.AppLifecycle, AnalyticsSeverity.Normal);

            Messenger.Default.Send(new AppResumedMessage(this));
        }

        #endregion
    }
}
