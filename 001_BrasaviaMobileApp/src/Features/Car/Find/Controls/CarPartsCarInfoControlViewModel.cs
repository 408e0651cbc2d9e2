/*
 * Backs a car-info control: it holds a license plate and model, decides whether the car may be
 * added to the user's saved cars, and opens a detail page. Refresh(string, string) sets the plate,
 * model and title, and reads the cached car list to set CarCanBeSaved.
 * Refresh(ExtendedCarInfoModel) supplies the data ShowCarInfo needs. SaveCar writes to the same
 * cache entry and then reports through the weakly held callback.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Car;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Localization;
using GalaSoft.MvvmLight.Helpers;
using System.Linq;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Features.Car.Find.Controls
{
    public class CarPartsCarInfoControlViewModel : MinimalBaseViewModel
    {
        private readonly IUserAccountCache _userAccountCache;
        /// <summary>
        /// Receives the formatted confirmation message only when SaveCar actually adds a car.
        /// </summary>
        private readonly WeakAction<string> _onCarAdded;

        public CarPartsCarInfoControlViewModel(IUserAccountCache userAccountCache, WeakAction<string> onCarAdded)
        {
            _userAccountCache = userAccountCache;
            _onCarAdded = onCarAdded;
        }

        public ExtendedCarInfoModel ExtendedCarInfo { get; private set; }
        public string PageTitle { get; private set; }
        private string _licensePlateNo;
        public string LicensePlateNo { get => _licensePlateNo; set => Set(ref _licensePlateNo, value); }
        private string _carModel;
        public string CarModel { get => _carModel; set => Set(ref _carModel, value); }
        private bool _carCanBeSaved;
        public bool CarCanBeSaved { get => _carCanBeSaved; set => Set(ref _carCanBeSaved, value); }
        private bool _hasLicensePlateNo;
        public bool HasLicensePlateNo
        {
            get => _hasLicensePlateNo;
            set
            {
                Set(ref _hasLicensePlateNo, value);
                // HasNotLicensePlateNo is computed from this value, so its change must be raised
                // here or bindings to it would not update.
                RaisePropertyChanged(() => HasNotLicensePlateNo);
            }
        }
        public bool HasNotLicensePlateNo => !HasLicensePlateNo;
        private TapCommand _showCarInfo;
        public TapCommand ShowCarInfo => _showCarInfo ?? (_showCarInfo = new TapCommand(async () =>
        {
            // Stays a no-op until Refresh(ExtendedCarInfoModel) has supplied non-null data.
            if (ExtendedCarInfo == null)
            {
                return;
            }

            var carItem = new CarItem { LicensePlate = LicensePlateNo, ModelName = CarModel, Market = Settings.SelectedMarket };
            await NavigationHelper.NavigateToLorderenCarInfoPageAsync(ExtendedCarInfo, carItem, PageTitle).ConfigureAwait(false);
        }));

        private TapCommand _saveCar;
        public TapCommand SaveCar => _saveCar ?? (_saveCar = new TapCommand(async () =>
        {
            if (string.IsNullOrEmpty(LicensePlateNo))
            {
                return;
            }

            var carItem = new CarItem { LicensePlate = LicensePlateNo, ModelName = CarModel, Market = Settings.SelectedMarket };

            var allCars = await _userAccountCache.GetAsync<CarCacheItem>(CarCacheItem.CacheKey, CarCacheItem.Create).ConfigureAwait(false);
            // The car is added only when no saved plate matches this one ignoring case, so
            // "abc123" counts as a duplicate of "ABC123".
            if (!(allCars?.Cars?.Any(x => x.LicensePlate.ToLowerInvariant() == LicensePlateNo.ToLowerInvariant()) ?? false))
            {
                allCars.Cars.Add(carItem);
                await _userAccountCache.SetAsync(CarCacheItem.CacheKey, allCars).ConfigureAwait(false);
                _onCarAdded?.Execute(string.Format(AppResources.Lorderen_CarAddedToSavedCars, LicensePlateNo));
            }

            // Runs whether or not the car was added, so a duplicate also hides the save option. It
            // is posted to the UI thread because the ConfigureAwait(false) awaits may resume on a
            // background thread.
            Dispatcher.RunOnUiThread(() => CarCanBeSaved = false);
        }));

        public void Refresh(string licensePlateNo, string carModel)
        {
            var carOwned = false;
            LicensePlateNo = licensePlateNo;

            HasLicensePlateNo = !string.IsNullOrEmpty(LicensePlateNo);
            if (!HasLicensePlateNo)
            {
                CarCanBeSaved = false;
            }
            else
            {
                // Blocks on the async cache read via .Result, so the caller waits until the cache
                // answers.
                var allCars = _userAccountCache.GetAsync<CarCacheItem>(CarCacheItem.CacheKey, CarCacheItem.Create).Result;
                if (allCars.Cars != null)
                {
                    if (allCars.Cars.Any())
                    {
                        // This check compares plates exactly, including case.
                        carOwned = allCars.Cars.Any(x => x.LicensePlate == LicensePlateNo);
                    }
                }
                CarCanBeSaved = !carOwned;
            }
            CarModel = carModel;

            // Trim drops the trailing space when the plate is null or empty, leaving the header
            // alone.
            PageTitle = (AppResources.CarPartsFindView_Header + " " + LicensePlateNo).Trim();
        }

        public void Refresh(ExtendedCarInfoModel extendedCarInfo)
        {
            ExtendedCarInfo = extendedCarInfo;
        }
    }
}
