/*
 * A view model for the page where a customer adds a payment card. Each time the page is entered,
 * it sets the page title and starts a refresh. The refresh uses the customer's StoreboxUserId to
 * fetch the URL of the add-card frame and puts it in Url. Done records when the payment cards were
 * last updated, waits two seconds, and then navigates back. The "wizard" query parameter decides
 * the title and how many pages Done goes back.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl.Http;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    [QueryProperty(nameof(WizardParameter), "wizard")]
    public class AddCardViewModel : PageBaseViewModel
    {
        private readonly ICustomerService _customerService;

        private string _wizardParameter;
        private bool _inWizard;
        private string _url;
        private TapCommand _done;

        public string WizardParameter
        {
            get { return _wizardParameter; }
            set
            {
                _wizardParameter = value;
                // Any non-empty value turns on wizard mode. For example, "wizard=1" gives true,
                // while a missing or empty parameter gives false.
                InWizard = !string.IsNullOrEmpty(WizardParameter);
            }
        }
    
        public bool ShowCardInfoText => MarketLanguageService.IsNorway(Settings.SelectedMarket);
        
        public bool InWizard { get => _inWizard; set => Set(ref _inWizard, value); }
        public string Url { get => _url; set => Set(ref _url, value); }

        /// <summary>
        /// The command is created on first use and then reused. The timestamp is set before the
        /// delay, so it is recorded even if navigation happens later.
        /// </summary>
        public TapCommand Done => _done ?? (_done = new TapCommand(async () =>
        {
                // Note: Updating LastUpdated timestamp for the PaymentCard here needed to be done in the ViewModel, 
                // because it gets the PaymentCards from the customer service.

                _customerService.PaymentCardsLastUpdated = System.DateTime.Now;

                // Check the StoreBox Card information for updates in 2 secs. We do this delay, so that it is
                // more likely that StoreBox has saved the newly added card to the customers StoreBox wallet
                await Task.Delay(2000);

                Dispatcher.RunOnUiThread(async () =>
                {
                    // Inside the wizard, Done goes back two pages and tracks nothing. Outside the
                    // wizard, it goes back one page and logs an analytics event.
                    if (InWizard)
                    {
                        await NavigationHelper.NavigateBackTwoPagesAsync(true).ConfigureAwait(false);
                    }
                    else
                    {
                        await NavigationHelper.NavigateBackAsync(true).ConfigureAwait(false);
                        ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                        {
                            {AnalyticsParameter.ItemId, "storebox_card_add"},
                            {AnalyticsParameter.ContentType, "profile"},
                        });
                    }
                });
        }));
        
        public AddCardViewModel(
            ICustomerService customerService
        )
        {
            _customerService = customerService;
            UpdateIsBusyAndIsLoadedAfterRefresh = false;
        }

        protected override void WhenEnter()
        {
            Title = InWizard ? AppResources.AddCardView_Title_InWizard : AppResources.PaymentDetailsView_AddCard;
            // The title depends on InWizard as it stands at entry, and every entry starts a new
            // refresh.
            Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
        }

        protected override async Task RefreshAsync(object parameter)
        {
            // A missing customer and a missing StoreboxUserId both come out empty and are handled
            // the same way.
            string userId = (await Settings.GetCustomerAsync().ConfigureAwait(false))?.StoreboxUserId;
            if (string.IsNullOrEmpty(userId))
            {
                // With no user id, no URL is fetched, so Url keeps its previous value while the
                // page is shown as loaded and not busy.
                Dispatcher.RunOnUiThread(() =>
                {
                    IsBusy = false;
                    IsLoaded = true;
                });
                return;
            }

            try
            {
                string addCardFrameUrl = 
                    await _customerService.GetAddCardFrameUrlAsync(
                        userId,
                        Settings.SelectedMarket,
                        Settings.SelectedLanguageCode).ConfigureAwait(false);
                // The fetched URL is assigned on the UI thread, like the other UI-bound state in
                // this class.
                Dispatcher.RunOnUiThread(() =>
                {
                    Url = addCardFrameUrl;
                });
            }
            catch (FlurlHttpException)
            {
                // Only Flurl HTTP failures are caught here, and Url stays unchanged. Any other
                // exception propagates out of RefreshAsync.
                ShowWebServiceExceptionMessage();
            }
        }
    }
}
