/*
 * Shows one car as a list item and lets a tap open the matching find page. The wrapped CarItem
 * supplies the LicensePlate and CarModel texts. A tap looks the car up by its plate for the
 * selected market and language. Then, on the UI thread, it either passes a no-result message to
 * the optional warning callback or navigates with the found car. RefreshUi swaps the model in
 * place.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Car;
using GalaSoft.MvvmLight.Helpers;
using Rg.Plugins.Popup.Services;

namespace Brasavia.Mobile.App.Common.Controls.Car.Controls
{
    public class CarItemViewModel : ListItemMinimalBaseViewModel
    {
        private WeakAction<string> _onWarning;
        
        public CarItemViewModel(CarItem car, WeakAction<string> onWarning) : this(car)
        {
            _onWarning = onWarning;
        }
        public CarItemViewModel(CarItem car)
        {
            Model = car;
            HasArrow = true;
        }

        /// <summary>
        /// Without a car the item shows no arrow, and Model stays null, so CarModel and
        /// LicensePlate return null.
        /// </summary>
        public CarItemViewModel()
        {
            HasArrow = false;
        }
        
        public CarItem Model { get; private set; }

        private TapCommand _navigateToLorderenCar;
        /// <summary>
        /// Built on first read, with the same instance reused afterwards.
        /// </summary>
        public TapCommand NavigateToLorderenCar =>
            _navigateToLorderenCar ?? (_navigateToLorderenCar = new TapCommand(async () =>
            {
                var lorderenService = ViewModelLocator.LorderenService;
                var carInfo = await CarHelper.GetCarAsync(Model.LicensePlate, Settings.SelectedMarket,
                    Settings.SelectedLanguageCode, default, lorderenService).ConfigureAwait(false);

                // The lookup resumes without the UI context, so each outcome is sent back to the
                // UI thread.
                if (carInfo == null)
                {
                    Dispatcher.RunOnUiThread(()=>
                    {
                        _onWarning?.Execute(AppResources.CarSelectorView_NoSearchResult);
                        return;
                    });
                    return;
                }
                
                Dispatcher.RunOnUiThread(async ()=>
                {
                    await NavigationHelper.NavigateToLorderenFindPageAsync(carInfo).ConfigureAwait(false);;
                    return ;
                });
            }, false));

        public void RefreshUi(CarItem car)
        {
            Model = car;
            // HasArrow is fixed at construction, so it is not raised here.
            RaisePropertyChanged(()=>LicensePlate);
            RaisePropertyChanged(()=>CarModel);
        }
        
        public string CarModel => Model?.ModelName;

        public string LicensePlate => Model?.LicensePlate;

        public bool HasArrow { get; }
    }
}
