/*
 * Backs the newsletter settings page. On first entry it loads the subscription status, all
 * interest types and the customer's selected interest ids, builds one InterestViewModel per type
 * and publishes them on the UI thread. Toggling the subscription enables or disables the interest
 * rows. On leaving, only what changed is sent in a background task: subscribe or unsubscribe for
 * the selected market, then the checked interest ids. Web-service failures are reported through
 * ShowWebServiceExceptionMessage.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Common.Service.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl.Http;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class SubscribeToNewsletterViewModel : PageBaseViewModel
    {
        private readonly ICustomerService _customerService;
        private bool _subscribedToNewsletter;
        /// <summary>
        /// Set by the SubscribedToNewsletter setter and cleared after a refresh; it tells WhenLeave
        /// whether to call the subscribe or unsubscribe endpoint.
        /// </summary>
        private bool _subscribeChanged;

        public ObservableRangeCollection<InterestViewModel> Interests { get; }

        public SubscribeToNewsletterViewModel(ICustomerService customerService)
        {
            _customerService = customerService;
            this.Title = AppResources.ProfileView_MyBrasavia_SubscribeToNewsletter;
            this.Interests = new ObservableRangeCollection<InterestViewModel>();
        }

        public bool SubscribedToNewsletter
        {
            get => _subscribedToNewsletter;
            set
            {
                if (value == _subscribedToNewsletter)
                    return;
                
                Set(ref _subscribedToNewsletter, value);
                _subscribeChanged = true;

                // Every current interest row follows the subscription state through IsEnabled.
                foreach (var x in Interests)
                    x.IsEnabled = value;
            }
        }

        protected override void WhenEnter()
        {
            // Runs the Refresh command only while IsLoaded is false; otherwise the existing rows
            // and their Changed flags are kept.
            if (!IsLoaded)
                Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
            // Evaluated before the background task starts, so it reflects the rows as they are at
            // the moment of leaving.
            bool interestsChanged = Interests.Any(x => x.Changed);

            if (!_subscribeChanged && !interestsChanged)
                return;

            // The save runs off the UI thread and is not awaited, so leaving the page does not
            // wait for the calls.
            Task.Run(async () =>
            {
                try
                {
                    if (_subscribeChanged)
                    {
                        if (_subscribedToNewsletter)
                        {
                            await _customerService.SubscribeToNewsletterAsync(Settings.SelectedMarket)
                                .ConfigureAwait(false);

                            ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                            {
                                {AnalyticsParameter.ItemId, "newsletter_subscribe"},
                                {AnalyticsParameter.ContentType, "profile"}
                            });
                        }
                        else
                        {
                            await _customerService.UnsubscribeFromNewsletterAsync(Settings.SelectedMarket)
                                .ConfigureAwait(false);

                            ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                            {
                                {AnalyticsParameter.ItemId, "newsletter_unsubscribe"},
                                {AnalyticsParameter.ContentType, "profile"}
                            });
                        }
                    }

                    if (interestsChanged)
                    {
                        // The full set of checked ids is sent, not a difference: with rows 3 and 7
                        // checked it sends [3, 7], and with none checked it sends an empty list.
                        var selectedInterests = this.Interests
                            .Where(x => x.Checked)
                            .Select(z => z.Id)
                            .ToList();

                        await _customerService.UpdateInterestsAsync(selectedInterests).ConfigureAwait(false);
                    }
                }
                catch (FlurlHttpException)
                {
                    this.ShowWebServiceExceptionMessage();
                }
            });
        }

        protected override async Task RefreshAsync(object parameter)
        {
            try
            {
                bool isSubscribed = await _customerService.IsSubscribedToNewsletterAsync(Settings.SelectedMarket)
                    .ConfigureAwait(false);

                var allInterestTypes =
                    await _customerService.GetAllInterestTypesAsync(Settings.SelectedLanguageCode).ConfigureAwait(false);

                var interestsViewModel = allInterestTypes.Select(x => new InterestViewModel(x)).ToList();

                // A null result is treated as no selected interests.
                var selectedInterestIds = (await _customerService.GetInterestsAsync().ConfigureAwait(false))?.ToList() ??
                                          new List<int>();

                foreach (var x in interestsViewModel)
                {
                    x.IsEnabled = isSubscribed;
                    x.Checked = selectedInterestIds.Contains(x.Model.InterestId);
                    // Setting Checked above marks a row as Changed, so the flag is cleared here;
                    // otherwise freshly loaded values would be saved back on leave.
                    x.Changed = false;
                }

                Dispatcher.RunOnUiThread(() =>
                {
                    // Going through the setter also updates IsEnabled on the rows being replaced
                    // and sets _subscribeChanged, which the next line clears.
                    this.SubscribedToNewsletter = isSubscribed;
                    _subscribeChanged = false;
                    this.Interests.ClearAndAdd(interestsViewModel);
                });
            }
            catch (FlurlHttpException)
            {
                this.ShowWebServiceExceptionMessage();
            }
        }
    }
}
