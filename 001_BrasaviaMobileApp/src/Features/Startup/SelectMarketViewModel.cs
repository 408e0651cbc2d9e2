/*
 * Drives the start page where a market and language are chosen. It shows localized welcome texts
 * over a background video, reloads the media and refreshes whenever the page is entered, and
 * unloads the media when it is left. The confirm command saves the selection, applies the chosen
 * market language and navigates to store selection. A suspension message sets two flags that the
 * next entry reads, so resuming onto another page skips the reload.
 */
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Video;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.AppShell.Messages;
using Brasavia.Mobile.App.Features.Store;
using GalaSoft.MvvmLight.Messaging;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Features.Startup
{
    public class SelectMarketViewModel : MarketSelectorViewmodel
    {
        public string WelcomeText { get { return AppResources.SelectMarketView_WelcomeText; } }
        public string ShowMeTheGoodStuffText { get { return AppResources.SelectMarketView_ShowMeTheGoodStuff; } }

        public BackgroundVideoViewModel BackgroundVideo { get; }

        private TapCommand _goToGoodStuff;

        private bool _returningFromBackground; // Used to check if the app is returning from background while on this page, so we do not need to refresh data or media
        private bool _wasCurrentPageWhenSuspended; // Keep track if this is current page when the app enters background

        public SelectMarketViewModel(IMarketLanguageService marketLanguageService) : base(marketLanguageService)
        {
            BackgroundVideo = new BackgroundVideoViewModel("ms-appx:///Appcontent__Onboarding__Welcome.mp4", true);

            // Both flags are set here and read on the next entry; the first is cleared on entry
            // and on leave, and the second only matters while the first is set.
            Messenger.Default.Register<AppSuspendedMessage>(this, (message) =>
            {
                _returningFromBackground = true;
                _wasCurrentPageWhenSuspended = IsCurrentPage(NavigationHelper.SelectMarketUrl);
            }, false);
        }

        protected override void WhenEnter()
        {
            base.WhenEnter();

            // Example: suspended while another page was current gives true and false, so entry
            // returns early without touching the video or calling Refresh.
            if (_returningFromBackground && !_wasCurrentPageWhenSuspended)
            {
                // This page is not current page when the app was suspended and is now "resumed". Do nothing
                _returningFromBackground = false;
                return;
            }

            _returningFromBackground = false;

            // The media is reloaded only when no source is set.
            if(BackgroundVideo.Source == null)
            {
                BackgroundVideo.ReloadMedia();
            }

            Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
            _returningFromBackground = false;
            BackgroundVideo.UnloadMedia();
        }

        protected override void OnMarketLanguageChanged()
        {
            // The texts are read from resources on every get, so these notifications make bindings
            // fetch them again in the new language.
            RaisePropertyChanged(() => WelcomeText);
            RaisePropertyChanged(() => ShowMeTheGoodStuffText);
            GoToGoodStuff.RaiseCanExecuteChanged();
        }

        public TapCommand GoToGoodStuff
        {
            get
            {
                // Created once on first access, the command can run only while a market language
                // is selected; the selection is saved before the language is applied and
                // navigation starts.
                return _goToGoodStuff ?? (_goToGoodStuff = new TapCommand(async () =>
                {
                    SaveSelection();
                    MarketLanguageService.SetMarketLanguage(SelectedMarketLanguage.LanguageCode);
                    await NavigationHelper.NavigateToAsync(NavigationHelper.SelectStoreUrl, true).ConfigureAwait(false);
                }, () => { return SelectedMarketLanguage != null; }, false));
            }
        }
    }
}
