/*
 * Backs a profile page that takes a localized title and offers one tap command that opens a
 * localized help URL in the system's preferred browser; entering the page runs the Refresh command
 * if one is set.
 */
namespace Brasavia.Mobile.App.Features.Profile.Pages {
    using Brasavia.Mobile.App.Business.Startup.Market;
    using Brasavia.Mobile.App.Common;
    using Brasavia.Mobile.App.Common.Commands;
    using Brasavia.Mobile.App.Common.Service.Localization;

    using Xamarin.Essentials;

    public class CommonQuestionsViewModel : PageBaseViewModel {
        private readonly IMarketLanguageService _marketLanguageService;

        private TapCommand _openLink;

        public CommonQuestionsViewModel(IMarketLanguageService marketLanguageService) {
            _marketLanguageService = marketLanguageService;
            Title = AppResources.ProfileView_CustomerSection_CommonQuestions;
        }

        /// <summary>
        /// Built on first read and then cached, so every binding shares one command instance.
        /// </summary>
        public TapCommand OpenLink =>
            _openLink ?? (_openLink = new TapCommand(
                new System.Action(async () => {
                    var url = Localizer.GetString("CommonQuestionsUrl", true);
                    // An empty or missing localized URL makes the tap do nothing rather than
                    // launch the browser.
                    if (string.IsNullOrEmpty(url)) {
                        return;
                    }
                    await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
                }), false));

        protected override void WhenEnter() {
            Refresh?.Execute(default);
        }

        protected override void WhenLeave() {
        }
    }
}
