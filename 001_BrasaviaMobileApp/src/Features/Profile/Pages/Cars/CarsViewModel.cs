/*
 * Manages the user's saved cars on a profile page. Adding a car prompts for search text, looks the
 * car up through CarHelper, rejects plates already stored, saves the new car to the user account
 * cache, logs an analytics event and appends it to the displayed list. The same cache is passed to
 * CarListViewModel, which reloads from it when refreshed. Warnings raised by the list come back
 * through OnWarning. Entering the page triggers a refresh, and leaving it clears both messages.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Car;
using Brasavia.Mobile.App.Common.Controls.Car.ViewModel;
using Brasavia.Mobile.App.Common.Controls.Car.Controls;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Helpers;
using Brasavia.Mobile.App.Features.Car;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Cars
{
    public class CarsViewModel : PageBaseViewModel
    {
        private readonly IUserAccountCache _userAccountCache;
        private TapCommand _addCar;

        public CarsViewModel(IUserAccountCache userAccountCache)
        {
            _userAccountCache = userAccountCache;
            // The list reports warnings through a WeakAction, so the callback holds this view
            // model only weakly and does not keep it alive.
            CarList = new CarListViewModel(_userAccountCache, new WeakAction<string>(this, OnWarning));
            Title = Common.Service.Localization.AppResources.ProfileView_AppSettings_MyCars;
        }

        public CarListViewModel CarList { get; }

        public TapCommand AddCar
        {
            get
            {
                // The command is built on first access and then reused. Because every await uses
                // ConfigureAwait(false), later steps may run off the UI thread, so dialogs and
                // list updates go through Dispatcher.
                return _addCar ?? (_addCar = new TapCommand(async () =>
                {
                    var result = await Application.Current.MainPage.DisplayPromptAsync(Common.Service.Localization.AppResources.CarsView_Dialog_AddCar, Common.Service.Localization.AppResources.CarsView_Dialog_AddCar_Description, Common.Service.Localization.AppResources.Alert_OK, Common.Service.Localization.AppResources.Alert_Cancel, CarHelper.CarSearchPlaceHolder).ConfigureAwait(false);

                    // DisplayPromptAsync returns null when the user cancels, so cancelling or
                    // entering only blanks ends the command before any search.
                    if (string.IsNullOrWhiteSpace(result))
                    {
                        return;
                    }

                    LorderenContext carInfo = await CarHelper.GetCarAsync(result, Settings.SelectedMarket, Settings.SelectedLanguageCode).ConfigureAwait(false);

                    if (carInfo == null)
                    {
                        // When the lookup finds nothing, choosing Retry runs this same command
                        // again, which reopens the prompt.
                        await Dispatcher.RunOnUiThreadAsync(async () =>
                        {
                            if (await Application.Current.MainPage.DisplayAlert(Common.Service.Localization.AppResources.CarsView_Dialog_AddCar, Common.Service.Localization.AppResources.CarsView_Dialog_NoSearchResult, Common.Service.Localization.AppResources.Alert_Retry, Common.Service.Localization.AppResources.Alert_Cancel))
                            {
                                AddCar.Execute(null);
                            }
                        }).ConfigureAwait(false);

                        return;
                    }

                    // Reads the stored car list under CarCacheItem.CacheKey, passing
                    // CarCacheItem.Create as the factory.
                    var model = await _userAccountCache.GetAsync(CarCacheItem.CacheKey, CarCacheItem.Create).ConfigureAwait(false);

                    // Duplicates are found by exact string equality on the plate returned by the
                    // lookup, so "AB12" and "ab12" count as different cars.
                    if (model.Cars.Any(car => car.LicensePlate == carInfo.LicensePlate) == true)
                    {
                        await Dispatcher.RunOnUiThreadAsync(async () =>
                        {
                            await Application.Current.MainPage.DisplayAlert(Common.Service.Localization.AppResources.CarsView_Dialog_AddCar, Common.Service.Localization.AppResources.CarsView_Dialog_CarAlreadyAdded, Common.Service.Localization.AppResources.Alert_OK);
                        }).ConfigureAwait(false);

                        return;
                    }

                    var newCar =
                    new CarItem()
                    {
                        LicensePlate = carInfo.LicensePlate,
                        ModelName = carInfo.ModelName,
                        Market = Settings.SelectedMarket,
                    };

                    model.Cars.Add(newCar);

                    // The whole list, with the new car included, is written back before the UI
                    // changes, so a later refresh reads the car from the cache.
                    await _userAccountCache.SetAsync(CarCacheItem.CacheKey, model).ConfigureAwait(false);
                    ViewModelLocator.Analytics.TrackEvent(new Common.Service.Logging.AnalyticsEvent(Common.Service.Logging.AnalyticsEventName.SelectContent) {
                        {Common.Service.Logging.AnalyticsParameter.ItemId, "car_add"},
                        {Common.Service.Logging.AnalyticsParameter.ContentType, "profile"},
                    });

                    Dispatcher.RunOnUiThread(() =>
                    {
                        // The new car is added to the bound collection on the UI thread, without
                        // reloading the whole list.
                        CarList.Items.AddRange(new System.Collections.Generic.List<CarItemViewModel>() { new CarItemViewModel(newCar) });
                    });

                }));
            }
        }

        protected override void WhenEnter()
        {
            // Each time the page is entered, the base Refresh command runs and leads to
            // RefreshAsync.
            Refresh.Execute(null);
        }

        protected override Task RefreshAsync(object parameter)
        {
            // Starts the list's own refresh and returns at once, without waiting for the reload to
            // finish.
            CarList.Refresh.Execute(null);
            return Task.CompletedTask;
        }

        protected override void WhenLeave()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                // Clearing both messages on leave keeps old errors or warnings from showing on the
                // next visit.
                ErrorMessage = WarningMessage = null;
            });
        }

        private void OnWarning(string warningMessage)
        {
            // The list can call this from any thread, so the property is set on the UI thread.
            Dispatcher.RunOnUiThread(() =>
            {
                WarningMessage = warningMessage;
            });
        }
    }
}
