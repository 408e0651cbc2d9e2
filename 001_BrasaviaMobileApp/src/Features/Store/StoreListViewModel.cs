/*
 * Drives a store picker that loads the selected market's stores once, shows them as a list and as
 * map pins, filters them by name, and saves the chosen store to settings before navigating on. A
 * refresh fetches stores only while the cached list is empty, rebuilds the pins and clears the
 * selection. It then either sorts stores by distance from the user, when the uselocation query
 * value is "true", or falls back to the market's centre and radius. Setting Selected moves the
 * highlight flag between items and, while the page is active, recentres the map on that store.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Business.Startup.Market;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Map;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Map;
using Brasavia.Mobile.App.Common.Service.Settings;
using Flurl.Http;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Brasavia.Mobile.App.Business.Common.Helpers;

namespace Brasavia.Mobile.App.Features.Store
{
   /// <summary>
   /// Fills UseLocation from the "uselocation" navigation query value as a string, which
   /// RefreshAsync later parses.
   /// </summary>
   [QueryProperty("UseLocation", "uselocation")]
   public class StoreListViewModel : PageBaseViewModel
   {
      readonly IMapService _mapService;

      readonly IMarketLanguageService _marketLanguageService;
      readonly IStoreService _storeService;

      /// <summary>
      /// Complete cached store list; StoresList is either this same instance or a filtered or
      /// sorted copy, so search always filters from the full set.
      /// </summary>
      List<StoreViewModel> _allStores;
      CustomPosition _currentPosition;
      bool _showUser;

      List<StoreViewModel> _storesList;
      List<Pin> _mapPins;
      StoreViewModel _selected;
      TapCommand _skip;
      TapCommand _saveStore;
      RelayCommand<string> _searchCommand;

      /// <summary>
      /// Defaults to "false" so the market view is used when no query value arrives; any text other
      /// than "true" or "false" (case-insensitive) makes bool.Parse throw in RefreshAsync.
      /// </summary>
      public string UseLocation { get; set; } = "false";

      public StoreListViewModel(IStoreService storeService,
                                IMapService mapService,
                                IMarketLanguageService marketLanguageService)
      {
         _storeService = storeService;
         _mapService = mapService;
         _marketLanguageService = marketLanguageService;

         _allStores = new List<StoreViewModel>();
         StoresList = new List<StoreViewModel>();

         Title = AppResources.SelectStoreView_SelectStore;

         // The map starts centred on the selected market before any stores are loaded.
         CurrentPosition = GetMarketPosition(Settings.SelectedMarket);
      }

      /// <summary>
      /// First throws if no market has this id. A market with GpsRadiusKm 30 yields its centre,
      /// radius 30 and MarketId set; that MarketId lets LoadWithoutLocation detect a market change.
      /// </summary>
      CustomPosition GetMarketPosition(int marketId)
      {
         var market = _marketLanguageService.GetMarkets().First(m => m.Id == marketId);

         var position = new Position(market.GpsCenter.Item1, market.GpsCenter.Item2);
         int radius = market.GpsRadiusKm;
         return new CustomPosition(position, radius) { MarketId = marketId };
      }

      public CustomPosition CurrentPosition
      {
         get => _currentPosition;
         set => Set(ref _currentPosition, value);
      }

      public bool ShowUser
      {
         get => _showUser;
         set => Set(ref _showUser, value);
      }

      public List<StoreViewModel> StoresList
      {
         get => _storesList;
         set => Set(ref _storesList, value);
      }

      public List<Pin> MapPins
      {
         get => _mapPins;
         set => Set(ref _mapPins, value);
      }

      public StoreViewModel Selected
      {
         get => _selected;
         set
         {
            // The previous item's flag is cleared before the field changes, so items selected
            // through this property end with only the current one flagged.
            if (_selected != null)
            {
               _selected.Selected = false;
            }

            Set(ref _selected, value);

            if (_selected != null)
            {
               _selected.Selected = true;
            }

            // Recentres on the store with radius 5, passed in the same slot that takes the
            // market's km radius, but only while the page is active.
            if (_selected != null && IsActive)
            {
               CurrentPosition = new CustomPosition(_selected.GpsLocation, 5) { MarketId = Settings.SelectedMarket };
            }

         }
      }

      public TapCommand Skip => _skip ?? (_skip = new TapCommand(async () => await NavigateAfterSelectionAsync().ConfigureAwait(false)));

      /// <summary>
      /// During boarding this goes to the boarding route; otherwise it pops two pages back.
      /// </summary>
      Task NavigateAfterSelectionAsync()
      {
         if (App.AppShell.InBoarding)
         {
            return NavigationHelper.NavigateToAsync(NavigationHelper.BoardingUrl, true);
         }

         return NavigationHelper.SkipBackMultiplePagesAsync(2);
      }

      public TapCommand SaveStore => _saveStore ?? (_saveStore = new TapCommand(async () =>
                                                                                {
                                                                                   // With nothing selected the command does nothing;
                                                                                   // the settings copy keeps only id, name and today's
                                                                                   // opening hours.
                                                                                   var selectedStore = Selected?.Model;
                                                                                   if (selectedStore == null)
                                                                                   {
                                                                                      return;
                                                                                   }

                                                                                   Settings.SelectedStore = new SettingsStoreModel
                                                                                   {
                                                                                      Id = selectedStore.Id,
                                                                                      Name = selectedStore.Name,
                                                                                      OpeningHoursToday =
                                                                                         selectedStore.OpeningHoursToday
                                                                                   };

                                                                                   await NavigateAfterSelectionAsync().ConfigureAwait(false);
                                                                                }));

      public RelayCommand<string> SearchCommand => _searchCommand ?? (_searchCommand = new RelayCommand<string>(searchText =>
                                                                                                                {
                                                                                                                   // Ignored until the page has loaded, since the cache
                                                                                                                   // may still be empty.
                                                                                                                   if (!IsLoaded)
                                                                                                                   {
                                                                                                                      return;
                                                                                                                   }

                                                                                                                   // Selection is cleared because the selected item may
                                                                                                                   // not be in the filtered list. Typing "cen" keeps
                                                                                                                   // "Central" and "Vincennes" whatever their case;
                                                                                                                   // blank text restores the full list.
                                                                                                                   Selected = null;
                                                                                                                   StoresList = string.IsNullOrWhiteSpace(searchText)
                                                   ? _allStores
                                                   : _allStores.Where(s => s.Name.IndexOf(searchText, System.StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
                                                                                                                }));

      protected override void WhenEnter()
      {
         // Only the first entry loads; later entries keep the current list and selection.
         if (!IsLoaded)
         {
            Refresh.Execute(null);
         }
      }

      protected override void WhenLeave()
      {
      }

      protected override async Task RefreshAsync(object parameter)
      {
         var useLocation = bool.Parse(UseLocation);

         // Stores are fetched only while the cache is empty, so an empty result, such as when
         // offline, makes the next refresh try again.
         if (_allStores == null || !_allStores.Any())
         {
            try
            {
               _allStores = await GetStoresAsync();
            }
            catch (FlurlHttpException)
            {
               // On an HTTP failure it shows a message and stops without building pins or updating
               // the list.
               ShowWebServiceExceptionMessage();
               return;
            }
         }

         // Pins always cover every store, whatever the search text or location.
         MapPins = _allStores.Select(x => CustomMap.GetStorePin(x.Model)).ToList();
         Selected = null;

         if (useLocation)
         {
            // When the location lookup fails or returns nothing, it falls through to the market
            // view.
            if (await LoadWithLocationAsync())
               return;
         }

         LoadWithoutLocation();
      }

      async Task<bool> LoadWithLocationAsync()
      {
         Xamarin.Essentials.Location userLocation;

         try
         {
            // The lookup is cancelled after 2000 ms; a timeout returns false silently, a
            // permission error is only logged, and other errors raise an alert unless the device
            // is offline.
            var cancelTokenSource = new CancellationTokenSource(2000);
            userLocation = await _mapService.GetUserCoordinatesAsync(cancelTokenSource.Token);
         }
         catch (System.OperationCanceledException)
         {
            return false;
         }
         catch (Xamarin.Essentials.PermissionException ex)
         {
            Logger.TrackError(ex);
            return false;
         }
         catch (System.Exception ex)
         {
            if (IsNotConnected)
            {
               return false;
            }

            Logger.TrackError(ex, false);
            App.ShowErrorAlert(AppResources.StoreList_TitleErrorMessage, AppResources.StoreList_FailedMessage);
            return false;
         }

         if (userLocation == null)
         {
            return false;
         }

         // Sorts ascending by distance in km, so the first store is the closest; selecting it
         // recentres the map when active. With no stores, Selected becomes null.
         var stores = _allStores.OrderBy(s => userLocation.CalculateDistance(s.GpsLocation.Latitude, s.GpsLocation.Longitude, Xamarin.Essentials.DistanceUnits.Kilometers)).ToList();

         StoresList = stores;

         var userClosest = stores.FirstOrDefault();

         Selected = userClosest;

         ShowUser = true;

         return true;
      }

      void LoadWithoutLocation()
      {
         // The market position is rebuilt only when it is missing or the market has changed;
         // otherwise the position set by the last selection stays.
         if (CurrentPosition == null || CurrentPosition.MarketId != Settings.SelectedMarket)
         {
            CurrentPosition = GetMarketPosition(Settings.SelectedMarket);
         }

         StoresList = _allStores;
      }

      async Task<List<StoreViewModel>> GetStoresAsync()
      {
         // Offline returns an empty list without calling the service, which keeps the cache empty
         // for a later retry.
         if (IsNotConnected)
         {
            return new List<StoreViewModel>();
         }

         var result = await _storeService.GetStoresAsync(Settings.SelectedMarket, Settings.SelectedLanguageCode).ConfigureAwait(false);

         // Wraps each store with its stock indicator hidden.
         return result.Select(x => new StoreViewModel(x, false)).ToList();
      }
   }
}
