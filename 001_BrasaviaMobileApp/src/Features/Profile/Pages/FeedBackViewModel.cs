/*
 * Backs the feedback page, whose title comes from a localized resource. Its OpenLink command picks
 * a platform-specific feedback address from the localizer, opens it in the system-preferred
 * browser, then records a select-content analytics event. On entering the page, the inherited
 * Refresh command runs if one is set.
 */
using System;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class FeedBackViewModel : PageBaseViewModel
    {
        private readonly IMarketLanguageService _marketLanguageService;

        public FeedBackViewModel(IMarketLanguageService marketLanguageService)
        {
            _marketLanguageService = marketLanguageService;
            Title = AppResources.ProfileView_CustomerSection_GiveFeedback;
        }

        #region Commands
        private TapCommand _openLink;
        /// <summary>
        /// Built on first read and cached, so every binding shares one command instance.
        /// </summary>
        public TapCommand OpenLink => _openLink ??= new TapCommand(async () =>
        {
            var url = DeviceInfo.Platform.IsAndroid() ? Localizer.GetString("FeedbackUrl_Android", true) : Localizer.GetString("FeedbackUrl_iOS", true);

            // An empty or missing localized address ends the command before the browser opens or
            // analytics are logged.
            if(string.IsNullOrEmpty(url))
                return;

            await Browser.OpenAsync(url, new BrowserLaunchOptions() { LaunchMode = BrowserLaunchMode.SystemPreferred });
            
            // Logged only after OpenAsync completes, so an exception while opening skips the
            // event.
            ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
            {
                { AnalyticsParameter.ItemId, "feedback" },
                { AnalyticsParameter.ContentType, "profile" }
            });
        });

        #endregion

        protected override void WhenEnter()
        {
            Refresh?.Execute(null);
        }

        protected override void WhenLeave()
        {
        }
    }
}
