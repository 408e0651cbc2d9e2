/*
 * Drives a three-step car picker (brand, then model, then type) and a licence-plate search, both
 * of which end by navigating to the lorderen find page. Each picker setter starts the next step:
 * choosing a brand runs LoadModels, choosing a model runs LoadTypes, and choosing a type runs
 * RedirectToPickerResult, which builds a LorderenContext from all three selections. Service calls
 * pass the market and language from Settings. Results are applied to the bound collections and
 * flags through Dispatcher.RunOnUiThread. RefreshAsync refreshes the embedded CarList and then
 * loads the manufacturer list after a short delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Lorderen;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Car.ViewModel;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Search.Model;
using Flurl.Http;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;

namespace Brasavia.Mobile.App.Features.Car
{
    public class CarSelectorViewModel : PageBaseViewModel
    {
        /// <summary>
        /// Sent as the LorderenType of every LorderenContext built from the pickers.
        /// </summary>
        private const string LorderenType = "BIL";
        private readonly ILorderenService _lorderenService;
        private readonly IUserAccountCache _userAccountCache;
        private LorderenManufacturerDto _selectedBrand;
        private LorderenManufacturerModelModel _selectedModel;
        private LorderenManufacturerTypeModel _selectedType;
        private bool _isModelsEnabled;
        private bool _isTypesEnabled;
        /// <summary>
        /// Command fields are created on the first get of their property and reused afterwards.
        /// </summary>
        private RelayCommand _loadManufacturers;
        private RelayCommand<LorderenManufacturerDto> _loadModels;
        private RelayCommand<LorderenManufacturerModelModel> _loadTypes;
        private RelayCommand _redirectToPickerResult;
        private RelayCommand<string> _searchCar;

        /// <summary>
        /// Receives a weak callback to OnWarning, so its warnings surface in this page's
        /// WarningMessage without CarList keeping this view model alive.
        /// </summary>
        public CarListViewModel CarList { get; }

        public ObservableRangeCollection<LorderenManufacturerDto> Brands { get; }

        public ObservableRangeCollection<LorderenManufacturerModelModel> Models { get; }

        public ObservableRangeCollection<LorderenManufacturerTypeModel> Types { get; }

        public CarSelectorViewModel(ILorderenService lorderenService, IUserAccountCache userAccountCache)
        {
            _lorderenService = lorderenService;
            _userAccountCache = userAccountCache;
            Brands = new ObservableRangeCollection<LorderenManufacturerDto>();
            Models = new ObservableRangeCollection<LorderenManufacturerModelModel>();
            Types = new ObservableRangeCollection<LorderenManufacturerTypeModel>();
            // WeakAction holds this instance weakly, so the callback does nothing once the view
            // model has been collected.
            CarList = new CarListViewModel(_userAccountCache, new WeakAction<string>(this, s => OnWarning(s)));

            Title = AppResources.CarSelectorView_Title;
        }

        public LorderenManufacturerDto SelectedBrand
        {
            get => _selectedBrand;
            // Turns off both dependent pickers before any load, so they stay disabled until
            // LoadModels succeeds; if the load fails they stay off. Setting null only disables
            // them.
            set
            {
                Set(ref _selectedBrand, value);
                IsModelsEnabled = false;
                IsTypesEnabled = false;

                if (value != null)
                {
                    LoadModels.Execute(value);
                }
            }
        }

        public LorderenManufacturerModelModel SelectedModel
        {
            get => _selectedModel;
            // Types stays disabled until LoadTypes completes; a null model, as set by
            // LoadManuFacturers, only disables it.
            set
            {
                Set(ref _selectedModel, value);
                IsTypesEnabled = false;

                if (value != null)
                {
                    LoadTypes.Execute(value);
                }
            }
        }

        public LorderenManufacturerTypeModel SelectedType
        {
            get => _selectedType;
            // A non-null type is the last step and navigates at once; null just stores the value.
            set
            {
                Set(ref _selectedType, value);
                if (value != null)
                {
                    RedirectToPickerResult.Execute(null);
                }
            }
        }

        public bool IsModelsEnabled
        {
            get => _isModelsEnabled;
            set => Set(ref _isModelsEnabled, value);
        }

        public bool IsTypesEnabled
        {
            get => _isTypesEnabled;
            set => Set(ref _isTypesEnabled, value);
        }

        public RelayCommand LoadManuFacturers
        {
            get
            {
                // On success it replaces Brands and empties Models and Types. It also nulls the
                // model and type selections, which disables the type picker without triggering
                // further loads; SelectedBrand is left as it was.
                return _loadManufacturers ??
                       (_loadManufacturers = new RelayCommand(async () =>
                       {
                           try
                           {
                               var manufacturers =
                                   await _lorderenService.GetManufacturersAsync(Settings.SelectedMarket,
                                                                            Settings.SelectedLanguageCode,
                                                                            CancellationToken.None)
                                                     .ConfigureAwait(false);
                               // ConfigureAwait(false) may resume off the UI thread, so the bound
                               // collections and selections are changed only inside the dispatcher
                               // callback.
                               Dispatcher.RunOnUiThread(() =>
                               {
                                   Brands.ClearAndAdd(manufacturers);
                                   Models.Clear();
                                   Types.Clear();
                                   SelectedModel = null;
                                   SelectedType = null;
                               });
                           }
                           catch (FlurlHttpException)
                           {
                               ShowWebServiceExceptionMessage();
                           }
                           catch (Exception e)
                           {
                               // While offline, the error is dropped without an alert or logging.
                               if (IsNotConnected)
                               {
                                   return;
                               }

                               await App.ShowErrorAlertAsync(string.Empty, string.Empty);
                               Logger.TrackError(e);
                           }
                       }));
            }
        }

        public RelayCommand<LorderenManufacturerDto> LoadModels
        {
            get
            {
                // The parameter must be non-null. SelectedBrand only executes this command with a
                // non-null value, and the models picker is enabled only after the list arrives.
                return _loadModels ??
                       (_loadModels = new RelayCommand<LorderenManufacturerDto>(async (manufacturer) =>
                       {
                           try
                           {
                               var models =
                                   await _lorderenService.GetManufacturerModelsAsync(manufacturer.ManufacturerId,
                                                                                 Settings.SelectedMarket,
                                                                                 Settings.SelectedLanguageCode,
                                                                                 CancellationToken.None)
                                                     .ConfigureAwait(false);
                               Dispatcher.RunOnUiThread(() =>
                               {
                                   Models.ClearAndAdd(models);
                                   IsModelsEnabled = true;
                               });
                           }
                           catch (FlurlHttpException)
                           {
                               ShowWebServiceExceptionMessage();
                           }
                           catch (Exception e)
                           {
                               if (IsNotConnected)
                               {
                                   return;
                               }

                               await App.ShowErrorAlertAsync(string.Empty, string.Empty);
                               Logger.TrackError(e);
                           }
                       }));
            }
        }

        public RelayCommand<LorderenManufacturerModelModel> LoadTypes
        {
            get
            {
                // The manufacturer and model ids are read from the current SelectedBrand and
                // SelectedModel, so both must be set when this runs; SelectedModel's setter
                // guarantees the model, and a missing brand ends in the general catch.
                return _loadTypes ??
                       (_loadTypes = new RelayCommand<LorderenManufacturerModelModel>(async (model) =>
                       {
                           try
                           {
                               // Here the language code is passed before the market, in the order
                               // this service method takes them.
                               var types = await _lorderenService.GetManufacturerTypesAsync(SelectedBrand.ManufacturerId, SelectedModel.ModelId, Settings.SelectedLanguageCode, Settings.SelectedMarket, CancellationToken.None).ConfigureAwait(false);
                               Dispatcher.RunOnUiThread(() =>
                               {
                                   Types.ClearAndAdd(types);
                                   IsTypesEnabled = true;
                               });
                           }
                           catch (FlurlHttpException)
                           {
                               ShowWebServiceExceptionMessage();
                           }
                           catch (Exception e)
                           {
                               if (IsNotConnected)
                               {
                                   return;
                               }

                               await App.ShowErrorAlertAsync(string.Empty, string.Empty);
                               Logger.TrackError(e);
                           }
                       }));
            }
        }

        public RelayCommand RedirectToPickerResult
        {
            get
            {
                // Expects SelectedBrand, SelectedModel and SelectedType all set; it is reached
                // from SelectedType's setter. The command has no try/catch, so failures are not
                // shown as alerts.
                return _redirectToPickerResult ??
                       (_redirectToPickerResult = new RelayCommand(async () =>
                       {
                           // ModelName keeps the model name up to its first underscore, turns
                           // hyphens into spaces and upper-cases it, behind the brand name: brand
                           // "Audi" with model "a4-avant_2015" gives "Audi A4 AVANT".
                           var lorderenContext = new LorderenContext
                           {
                               LorderenType = LorderenType,
                               Ids = new[] { SelectedType.CarId },
                               BrandName = SelectedBrand.Name,
                               ModelName = $"{SelectedBrand.Name} {SelectedModel.Name.Split('_')[0].Replace('-', ' ').ToUpper()}",
                               TypeName = SelectedType.Name,
                               ManufacturerId = SelectedBrand.ManufacturerId,
                               ImpulsionType = SelectedType.ImpulsionType,
                               PowerHp = SelectedType.PowerHp,
                               YearOfConstructionFrom = SelectedType.YearOfConstructionFrom,
                               YearOfConstructionTo = SelectedType.YearOfConstructionTo
                           };
                           await NavigationHelper.NavigateToLorderenFindPageAsync(lorderenContext).ConfigureAwait(false);
                           // Tracked only after the navigation task completes.
                           Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                           {
                               { AnalyticsParameter.ItemId, "select_car" },
                               { AnalyticsParameter.ContentType, "lorderen" }
                           });
                       }));
            }
        }

        public RelayCommand<string> SearchCar
        {
            get
            {
                return _searchCar ??
                       (_searchCar = new RelayCommand<string>(async (licensePlate) =>
                       {
                           try
                           {
                               // Old messages are cleared before the empty check, so submitting an
                               // empty plate still removes a previous warning.
                               Dispatcher.RunOnUiThread(() => ErrorMessage = WarningMessage = null);
                               if (string.IsNullOrEmpty(licensePlate))
                               {
                                   return;
                               }

                               var carInfo = await CarHelper
                                                   .GetCarAsync(licensePlate, Settings.SelectedMarket,
                                                                Settings.SelectedLanguageCode, CancellationToken.None,
                                                                _lorderenService)
                                                   .ConfigureAwait(false);
                               // A null result from CarHelper means no car matched the plate; this
                               // shows the no-result warning without saving anything.
                               if (carInfo == null)
                               {
                                   Dispatcher.RunOnUiThread(() =>
                                   {
                                       WarningMessage = AppResources.CarSelectorView_NoSearchResult;
                                   });
                                   return;
                               }

                               // Only plates that resolved to a car are stored as recent car
                               // searches.
                               await RecentSearchHelper.AddSearchToRecentSearchAsync(_userAccountCache,
                                                                                     licensePlate,
                                                                                     RecentSearchType.Car)
                                                       .ConfigureAwait(false);

                               // Navigation is posted to the UI thread and not awaited, so the
                               // analytics event below is tracked without waiting for navigation
                               // to finish.
                               Dispatcher.RunOnUiThread(async () =>
                               {
                                   await NavigationHelper.NavigateToLorderenFindPageAsync(carInfo).ConfigureAwait(false);
                               });
                               Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                               {
                                   { AnalyticsParameter.ItemId, "search_car" },
                                   { AnalyticsParameter.ContentType, "lorderen" }
                               });
                           }
                           catch (Exception e)
                           {
                               Logger.TrackError(e);
                               Dispatcher.RunOnUiThread(() => { WarningMessage = AppResources.CarSelectorView_NoSearchResult; });
                           }
                       }));
            }
        }

        /// <summary>
        /// On first entry the base Refresh command loads the page. On later entries only the car
        /// list is refreshed, so the manufacturer picker and its selections keep their state.
        /// </summary>
        protected override void WhenEnter()
        {
            if (!IsLoaded)
            {
                Refresh.Execute(null);
                return;
            }

            CarList.Refresh.Execute(null);
        }

        /// <summary>
        /// Clears messages on leaving so an old error or warning is not shown when the page is
        /// entered again.
        /// </summary>
        protected override void WhenLeave()
            => Dispatcher.RunOnUiThread(() => ErrorMessage = WarningMessage = null);

        /// <summary>
        /// Returns a completed task at once. The manufacturer load runs as a continuation 200 ms
        /// later and is not awaited, so callers cannot tell when Brands is filled;
        /// LoadManuFacturers handles its own exceptions.
        /// </summary>
        protected override Task RefreshAsync(object parameter)
        {
            CarList.Refresh.Execute(null);
            Task.Delay(200).ContinueWith(t => LoadManuFacturers.Execute(null)).ConfigureAwait(false);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Called from CarList through the WeakAction. It marshals to the UI thread because the
        /// caller's thread is not known.
        /// </summary>
        private void OnWarning(string warningMessage)
        {
            Dispatcher.RunOnUiThread(() =>
            {
                WarningMessage = warningMessage;
            });
        }
    }
}
