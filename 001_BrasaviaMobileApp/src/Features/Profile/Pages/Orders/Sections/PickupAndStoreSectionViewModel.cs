/*
 * Shows the pickup store for an order. RefreshAsync takes a DeliveryModel.WithStatus, fetches the
 * store through IStoreService in the selected language, and copies its fields into bindable
 * properties on the UI thread. Four commands, each created on first use, act on those properties:
 * they open the website, dial the phone, compose an email, or open maps with driving directions.
 * The website, phone and email commands do nothing when their value is empty. Setters that affect
 * a derived flag also raise change notifications for that flag.
 */
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Sections
{
    public class PickupAndStoreSectionViewModel : OrderSectionBase
    {
        private readonly IStoreService _storeService;

        private string _storeName;
        private string _storeOpeningHoursToday;
        private string _estimatedPickupTime;
        private bool _showDelayedPickupTimeInfoText;
        private string _phoneNumber;
        private string _storeEmail;
        private (double Lat, double Lng) _storeLocation;
        private string _storeWebsiteUrl;

        private TapCommand _aboutStoreCommand;
        private TapCommand _callStoreCommand;
        private TapCommand _sendEmailToStoreCommand;
        private TapCommand _navigateToStoreCommand;

        public PickupAndStoreSectionViewModel(IStoreService storeService)
        {
            _storeService = storeService;

            // The header text is read from resources once, at construction.
            Title = AppResources.OrderView_PickupAndStoreSection_Header;
        }

        public string StoreName
        {
            get => _storeName;
            set => Set(ref _storeName, value);
        }

        public string StoreOpeningHoursToday
        {
            get => _storeOpeningHoursToday;
            set => Set(ref _storeOpeningHoursToday, value);
        }

        public string EstimatedPickupTime
        {
            get => _estimatedPickupTime;
            set => Set(ref _estimatedPickupTime, value);
        }

        /// <summary>
        /// This is the inverse of the delayed flag, so only one of the two pickup texts shows. It
        /// has no setter, so the ShowDelayedPickupTimeInfoText setter raises its change.
        /// </summary>
        public bool ShowEstimatedPickupTime => !ShowDelayedPickupTimeInfoText;

        /// <summary>
        /// Built on each read from two resources joined by a newline. Nothing raises a change
        /// notification for it.
        /// </summary>
        public string DelayedPickupTimeInfoText => AppResources.Checkout_ServiceAffectsPickupTime + Environment.NewLine + AppResources.Checkout_WaitForCustomerService;

        public bool ShowDelayedPickupTimeInfoText
        {
            get => _showDelayedPickupTimeInfoText;
            set
            {
                Set(ref _showDelayedPickupTimeInfoText, value);
                // Raised on every set, even when the value is unchanged.
                RaisePropertyChanged(() => ShowEstimatedPickupTime);
            }
        }

        public string StorePhoneNumber
        {
            get => _phoneNumber;
            set => Set(ref _phoneNumber, value);
        }

        public string StoreEmail
        {
            get => _storeEmail;
            set => Set(ref _storeEmail, value);
        }

        public (double Lat, double Lng) StoreLocation
        {
            get => _storeLocation;
            set
            {
                // Tuple equality compares both coordinates. An unchanged value returns before
                // HasStoreLocation is notified.
                if (value == StoreLocation)
                    return;

                Set(ref _storeLocation, value);
                RaisePropertyChanged(() => HasStoreLocation);
            }
        }

        /// <summary>
        /// Both coordinates must be nonzero. The default (0, 0) counts as no location, and so does
        /// (0, 12.5).
        /// </summary>
        public bool HasStoreLocation => StoreLocation.Lat != 0d && StoreLocation.Lng != 0d;

        public string StoreWebsiteUrl
        {
            get => _storeWebsiteUrl;
            set => Set(ref _storeWebsiteUrl, value);
        }

        /// <summary>
        /// The command is built on first access and cached in the field, so bindings always get the
        /// same instance. The other commands follow the same pattern.
        /// </summary>
        public TapCommand AboutStoreCommand => _aboutStoreCommand ?? (_aboutStoreCommand = new TapCommand(async () =>
        {
            if (string.IsNullOrEmpty(StoreWebsiteUrl))
                return;

            await Browser.OpenAsync(StoreWebsiteUrl, new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred
            });
        }));

        public TapCommand CallStoreCommand => _callStoreCommand ?? (_callStoreCommand = new TapCommand(() =>
        {
            if (string.IsNullOrEmpty(StorePhoneNumber))
                return;

            // The dialer can throw FeatureNotSupportedException on devices that cannot place
            // calls. Both catch blocks log the error and swallow it, so the tap does not throw.
            try
            {
                PhoneDialer.Open(StorePhoneNumber);
            }
            catch (FeatureNotSupportedException ex)
            {
                Logger.TrackError(ex);
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
            }
        }));

        public TapCommand SendEmailToStoreCommand => _sendEmailToStoreCommand ?? (_sendEmailToStoreCommand = new TapCommand(async () =>
        {
            if (string.IsNullOrEmpty(StoreEmail))
                return;

            try
            {
                // Opens a draft with an empty subject and body, addressed only to the store.
                await Xamarin.Essentials.Email.ComposeAsync(new EmailMessage
                {
                    Subject = string.Empty,
                    Body = string.Empty,
                    To = new List<string> { StoreEmail }
                }).ConfigureAwait(false);
            }
            catch (FeatureNotSupportedException ex)
            {
                Logger.TrackError(ex);
            }
            catch (Exception ex)
            {
                Logger.TrackError(ex);
            }
        }));

        public TapCommand NavigateToStoreCommand => _navigateToStoreCommand ?? (_navigateToStoreCommand = new TapCommand(async () =>
        {
            // The store name becomes the map label. The coordinates are read from StoreLocation
            // when the command runs.
            var mapLaunchOptions = new MapLaunchOptions
            {
                NavigationMode = NavigationMode.Driving,
                Name = StoreName
            };

            await Map.OpenAsync(new Location(StoreLocation.Lat, StoreLocation.Lng), mapLaunchOptions).ConfigureAwait(false);
        }));

        protected override async Task RefreshAsync(object parameter)
        {
            // Any other parameter type, or a wrapper without a DeliveryModel, leaves the section
            // unchanged.
            if (!(parameter is DeliveryModel.WithStatus modelWithStatus))
                return;

            var model = modelWithStatus.DeliveryModel;
            if (model == null)
                return;

            StoreModel store = null;

            try
            {
                // Because of ConfigureAwait(false), the code after this await may run off the UI
                // thread. That is why the property updates below go through the dispatcher.
                store = await _storeService.GetStoreAsync(model.StoreId, Settings.SelectedLanguageCode).ConfigureAwait(false);
            }
            catch (Flurl.Http.FlurlHttpException)
            {
                // After an HTTP failure the user sees an error message. store stays null, so the
                // method returns below.
                await App.ShowWebServiceExceptionMessage();
            }

            if (store == null)
                return;

            Dispatcher.RunOnUiThread(() =>
            {
                StoreName = store.Name;
                // The "open today" resource text is followed by the store's formatted opening
                // hours for today.
                StoreOpeningHoursToday = $"{AppResources.Common_OpenToday} {store.OpeningHoursToday.ToLongOpeningHoursString()}";
                StorePhoneNumber = store.Phone;
                StoreEmail = store.Email;
                StoreLocation = store.GpsLocation;
                StoreWebsiteUrl = store.WebsiteUrl;

                // A "DELIVERED" status takes priority over any date. With no delivery date and
                // another status, EstimatedPickupTime keeps its previous value.
                if (modelWithStatus.Status == "DELIVERED")
                {
                    EstimatedPickupTime = AppResources.OrderStatus_Delivered.ToUpperInvariant();
                }
                else if (model.PreliminaryDeliveryDate != null)
                {
                    // For a date equal to today with time "14:00", the text is the Today resource,
                    // a space, then "14:00". For any other date, the text is
                    // PreliminaryPickupDayAndDate followed by the time.
                    EstimatedPickupTime =
                        (model.PreliminaryDeliveryDate.Value.Date == DateTime.Today ? AppResources.Common_Today : model.PreliminaryPickupDayAndDate) + " " +
                        model.PreliminaryPickupTime;
                }
            });
        }

        /// <summary>
        /// Empty. Texts already read from resources keep the language they had when they were set.
        /// </summary>
        protected override void InternalOnLanguageChanged()
        {
        }
    }
}
