/*
 * Backs a page that shows one saved car, keyed by its license plate. UseNavigationCache turns a
 * JSON CarItem into Car and sets the title and the spare-parts label. RefreshAsync, run from
 * WhenEnter, fetches extended car info and pushes it into CarDetails. ShowSpareParts looks up the
 * car and opens the spare-parts search. RemoveCar asks for confirmation, deletes the car from the
 * user's cached list and navigates back. Every lookup reads Car.LicensePlate, which in this class
 * only UseNavigationCache fills.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Car;
using Brasavia.Mobile.App.Common.Controls.Car.Controls;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Car;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Cars
{
    public class CarViewModel : PageBaseViewModel
    {
        #region Members

        /// <summary>
        /// Used twice: directly by RefreshAsync, and passed to CarHelper.GetCarAsync by
        /// ShowSpareParts.
        /// </summary>
        private readonly ILorderenService _lorderenService;
        /// <summary>
        /// Holds the user's saved cars under CarCacheItem.CacheKey; RemoveCar reads this item,
        /// changes it and writes it back.
        /// </summary>
        private readonly IUserAccountCache _userAccountCache;

        private string _findSparePartsForLabel;
        private TapCommand _showSpareParts;
        private TapCommand _removeCar;

        #endregion

        #region Properties

        public CarItemViewModel Car { get; }

        public CarDetailInfoControlViewModel CarDetails { get; }
        
        #endregion

        public CarViewModel(ILorderenService lorderenService, IUserAccountCache userAccountCache)
        {
            _lorderenService = lorderenService;
            _userAccountCache = userAccountCache;

            Car = new CarItemViewModel();
            CarDetails = new CarDetailInfoControlViewModel();
        }

        #region Commands

        public string FindSparePartsForLabel
        {
            get => _findSparePartsForLabel;
            set => Set(ref _findSparePartsForLabel, value, false);
        }

        /// <summary>
        /// Built on the first get and reused on later gets.
        /// </summary>
        public TapCommand ShowSpareParts => _showSpareParts = _showSpareParts ?? new TapCommand(() =>
        {
            Dispatcher.RunOnUiThread(async () =>
            {
                // Because of ConfigureAwait(false), the code after this await may run off the UI
                // thread, so navigation is sent back to the UI thread.
                var carInfo = await CarHelper
                    .GetCarAsync(Car.LicensePlate, Settings.SelectedMarket, Settings.SelectedLanguageCode, CancellationToken.None, _lorderenService)
                    .ConfigureAwait(false);

                Dispatcher.RunOnUiThread(async () => { await NavigationHelper.NavigateToLorderenFindPageAsync(carInfo).ConfigureAwait(false); });
            });
        });

        public TapCommand RemoveCar => _removeCar = _removeCar ?? new TapCommand(async () =>
        {
            // Request confirmation
            string confirmation = AppResources.CarView_Dialog_RemoveCar + " " + Car.LicensePlate + "?";
            // Returns true only when the OK button is chosen.
            var isConfirmed = await Application.Current.MainPage.DisplayAlert(confirmation, string.Empty, AppResources.Alert_OK, AppResources.Alert_Cancel);

            if (!isConfirmed)
            {
                return;
            }

            var cache = await _userAccountCache.GetAsync(CarCacheItem.CacheKey, CarCacheItem.Create).ConfigureAwait(false);
            // The match ignores case under the invariant culture, so a saved "ab12cd" matches a
            // shown "AB12CD".
            var item = cache.Cars.FirstOrDefault(c => c.LicensePlate.Equals(Car.LicensePlate, StringComparison.InvariantCultureIgnoreCase));

            // If no saved car matches, nothing is written and no event is tracked, but the page
            // still goes back.
            if (item != null)
            {
                cache.Cars.Remove(item);
                // Writes the whole item back so the removal is stored in the cache.
                await _userAccountCache.SetAsync(CarCacheItem.CacheKey, cache).ConfigureAwait(false);

                ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    { AnalyticsParameter.ItemId, "car_remove" },
                    { AnalyticsParameter.ContentType, "profile" },
                });
            }

            // The earlier ConfigureAwait(false) calls may leave this code on a background thread,
            // so GoBack is run on the UI thread.
            Dispatcher.RunOnUiThread(() =>
            {
                GoBack.Execute(null);
            });
        });

        #endregion

        protected override void UseNavigationCache(string cachedJson)
        {
            // Empty or whitespace input leaves Car, Title and the label as they were.
            if (string.IsNullOrWhiteSpace(cachedJson))
            {
                return;
            }

            var car = JsonConvert.DeserializeObject<CarItem>(cachedJson);
            Car.RefreshUi(car);

            Title = Car.LicensePlate;
            FindSparePartsForLabel = AppResources.CarView_FindSparePartsFor + " " + Car.LicensePlate;
        }

        protected override void WhenEnter()
        {
            // Runs on every entry, so the details are fetched again each time the page is shown.
            Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
        }

        protected override async Task RefreshAsync(object parameter)
        {
            try
            {
                var extendedDto = await _lorderenService
                    .GetExtendedCarInfoAsync(Car.LicensePlate, Settings.SelectedMarket, Settings.SelectedLanguageCode, CancellationToken.None)
                    .ConfigureAwait(false);

                // The fetch uses ConfigureAwait(false), so the details are updated on the UI
                // thread.
                await Dispatcher.RunOnUiThreadAsync(() =>
                {
                    CarDetails.RefreshUI(extendedDto);
                });
            }
            catch (Flurl.Http.FlurlHttpException)
            {
                ShowWebServiceExceptionMessage();
            }
        }
    }
}
