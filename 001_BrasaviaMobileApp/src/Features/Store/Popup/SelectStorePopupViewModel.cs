/*
 * Fills a store-picker popup. On entry it fetches the stores for the current market and language.
 * If SetFilter was called first, it keeps only the stores found in that stock list and attaches
 * each one's stock entry. An "all stores" entry always goes first. Tapping an entry writes the
 * choice to settings, or clears it, and then closes all popups. Leaving the popup drops the filter
 * and empties the list, so SetFilter must be called again before each showing that needs
 * filtering.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using static System.Diagnostics.Debug;

using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Settings;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Store.Popup
{
    public class SelectStorePopupViewModel : PopUpPageBaseViewModel
    {
        private readonly IStoreService _storeService;

        private TapCommand<StoreViewModel> _selectStore = null;

        /// <summary>
        /// Null means no filtering. SetFilter sets this and WhenLeave resets it.
        /// </summary>
        private IEnumerable<IStockModel> _storeLocations = null;

        public SelectStorePopupViewModel(IStoreService storeService)
        {
            _storeService = storeService;
            Stores = new ObservableRangeCollection<StoreViewModel>();
        }

        public ObservableRangeCollection<StoreViewModel> Stores { get; }

        public void SetFilter(IEnumerable<IStockModel> storeLocations)
        {
            // Copied into a list so that RefreshAsync enumerates a fixed snapshot rather than
            // re-running the caller's sequence.
            _storeLocations = storeLocations.ToList();
        }

        public TapCommand<StoreViewModel> SelectStore
        {
            get
            {
                return _selectStore ?? (_selectStore = new TapCommand<StoreViewModel>(async (selectedStore) =>
                {
                    var store = selectedStore.Model;

                    // An entry with no model clears the saved selection instead of storing one.
                    if (store != null)
                    {
                        Settings.SelectedStore = new SettingsStoreModel
                        {
                            Id = store.Id,
                            Name = store.Name,
                            OpeningHoursToday = store.OpeningHoursToday
                        };
                    }
                    else
                    {
                        Settings.SelectedStore = null;
                    }

                    // Runs only after settings are updated, so the pages below the popup see the
                    // new selection.
                    await App.AppShell.PopUp.PopAllAsync(true).ConfigureAwait(false);
                }));
            }
        }

        protected override void WhenEnter()
        {
            Refresh.Execute(null);
        }

        protected override void WhenLeave()
        {
            _storeLocations = null;
            Stores.Clear();
        }

        protected override async Task RefreshAsync(object parameter)
        {
            var storesModels = await _storeService.GetStoresAsync(Settings.SelectedMarket, Settings.SelectedLanguageCode).ConfigureAwait(false);

            var hasFilter = false;
            if (_storeLocations != null)
            {
                var ids = _storeLocations.Select(x => x.StoreId);
                // Keeps stores whose Id appears among the stock StoreIds. For example, stock for
                // stores 3 and 7 leaves only those two stores.
                storesModels = storesModels.Where(x => ids.Contains(x.Id));
                hasFilter = true;
            }

            // The all-stores entry is added even when the filter matches no store.
            var viewModels = new List<StoreViewModel>
            {
                new StoreViewModel(Settings.SelectedMarket, AppResources.Stock_AllStores, false)
            };

            var mappedVms = storesModels.Select(x =>
            {
                var store = new StoreViewModel(x, hasFilter);

                // Uses the first stock entry whose StoreId matches. Without a filter this is null
                // and no stock is set.
                var stock = _storeLocations?.FirstOrDefault(s => s.StoreId == store.Id);
                if (stock != null)
                {
                    store.SetStock(stock);
                }
                return store;
            }).ToList();

            viewModels.AddRange(mappedVms);
            // Waits for the appearing animation to finish before filling the list.
            await ApperingAnimationCompletion.Task.ConfigureAwait(false);

            // ConfigureAwait(false) may resume off the UI thread, so the bound collection is
            // updated through the dispatcher.
            Dispatcher.RunOnUiThread(() =>
            {
                Stores.ClearAndAdd(viewModels);
            });
        }
    }
}
