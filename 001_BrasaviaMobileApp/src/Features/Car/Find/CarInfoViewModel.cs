/*
 * Holds what the car info page shows. The title and a second cache key arrive as query parameters.
 * When the base class passes cached JSON, the entry found under that second key becomes the car
 * item, and the passed JSON fills the car name and the details control. Entering the page runs the
 * refresh command only if nothing is loaded yet.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Car;
using Brasavia.Mobile.App.Common.Controls.Car.Controls;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    [QueryProperty(nameof(Title), "title")]
    [QueryProperty(nameof(CacheKey2), "cachekey2")]
    public class CarInfoViewModel : PageBaseViewModel
    {
        #region BindableProperties

        private string _nameOfTheCar;

        #endregion

        #region Fields

        #endregion

        #region Properties

        public string CacheKey2 { get; set; }
        public CarItemViewModel Car { get; }
        public CarDetailInfoControlViewModel CarDetails { get; }
        public string NameOfTheCar { get => _nameOfTheCar; set => Set(ref _nameOfTheCar, value); }

        #endregion

        #region Constructor

        public CarInfoViewModel() : base()
        {
            Car = new CarItemViewModel();
            CarDetails = new CarDetailInfoControlViewModel();
            // This flag is set before any RefreshUI call on the details control.
            CarDetails.ShowAllItems = true;
        }

        #endregion

        #region Overrides

        protected override void UseNavigationCache(string cachedJson)
        {
            // With a blank payload, the entry under CacheKey2 is never read, so Car and CarDetails
            // keep their constructor defaults.
            if (string.IsNullOrWhiteSpace(cachedJson))
                return;

            // CacheKey2 must already be set by the query parameter when this runs.
            var extendedCarItem = JsonConvert.DeserializeObject<CarItem>(NavigationHelper.GetAndDeleteFromNavigationCache(CacheKey2));
            Car.RefreshUi(extendedCarItem);

            var carDetails = JsonConvert.DeserializeObject<ExtendedCarInfoModel>(cachedJson);
            NameOfTheCar = carDetails.NameOfTheCar;
            CarDetails.RefreshUI(carDetails);
        }

        protected override void WhenEnter()
        {
            // Re-entering an already loaded page does not reload it, and a null command is
            // skipped.
            if (IsNotLoaded)
                Refresh?.Execute(null);
        }

        protected override void WhenLeave()
        {
        }

        #endregion
    }
}
