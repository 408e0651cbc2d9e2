/*
 * Backs a popup that lists stores and hands back the one the user taps. Entering the popup runs
 * Refresh, which loads the stores for the current market and language. It can keep only
 * pay-and-collect stores and, if SetFilter supplied stock entries, only stores with a matching
 * StoreId, attaching each store's stock. An optional "all stores" entry for the market is listed
 * first. Tapping a store may save it as the default in Settings, closes the popups and then
 * completes Completion with the chosen view model.
 */
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Popup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common.Service.Localization;

namespace Brasavia.Mobile.App.Features.Store.Popup
{
    public class SelectStorePopupV2ViewModel : PopUpPageBaseViewModel
    {
        #region '----- [ PROPERTIES ] -----
        private readonly IStoreService _storeService;
        private readonly bool _showVirtualStore;
        private readonly bool _shouldSetSelectedStoreAsDefault;
        private readonly bool _filterHasPayAndCollect;
        /// <summary>
        /// Null means no location filter; it is set by SetFilter and reset when the popup is left.
        /// </summary>
        private IEnumerable<IStockModel> _storeLocations;

        public ObservableRangeCollection<StoreViewModel> Stores { get; }

        private TapCommand<StoreViewModel> _selectStore;
        public TapCommand<StoreViewModel> SelectStore =>
            _selectStore ?? (_selectStore = new TapCommand<StoreViewModel>(async selectedStore =>
            {
                var selectedModel = selectedStore.Model;
                if (_shouldSetSelectedStoreAsDefault)
                {
                    // A store without a model clears the saved default instead of saving an empty
                    // entry.
                    if (selectedModel == null)
                        Settings.SelectedStore = null;
                    else
                        Settings.SelectedStore = new Common.Service.Settings.SettingsStoreModel
                        {
                            Id = selectedModel.Id,
                            Name = selectedModel.Name,
                            OpeningHoursToday = selectedModel.OpeningHoursToday
                        };
                }

                // All popups are closed before the result is set, so a caller awaiting Completion
                // resumes after the popup is gone.
                await App.AppShell.PopUp.PopAllAsync(true).ConfigureAwait(false);

                Completion?.TrySetResult(selectedStore);
            }, false)); 
        #endregion

        #region '----- [ CONSTRUCTOR ] -----
        public SelectStorePopupV2ViewModel(IStoreService storeService, bool showVirtualStore, bool shouldSetSelectedStoreAsDefault, bool filterHasPayAndCollect)
        {
            _storeService = storeService;
            _showVirtualStore = showVirtualStore;
            _shouldSetSelectedStoreAsDefault = shouldSetSelectedStoreAsDefault;
            _filterHasPayAndCollect = filterHasPayAndCollect;
            Stores = new ObservableRangeCollection<StoreViewModel>();
        }

        public void SetFilter(IEnumerable<IStockModel> storeLocations)
        {
            // Copied into a list so that RefreshAsync's repeated lookups do not enumerate the
            // caller's sequence again. It only affects refreshes that start after this call; null
            // turns filtering off.
            _storeLocations = storeLocations?.ToList();
        }
        #endregion

        #region '----- [ OVERRIDES ] -----
        protected override void WhenEnter()
        {
            Refresh?.Execute(null);
        }

        protected override void WhenLeave()
        {
            // Resetting the filter means the next opening lists every store unless SetFilter is
            // called again.
            _storeLocations = null;
            Stores?.Clear();
        }

        protected override async Task RefreshAsync(object parameter)
        {
            var cancellationToken = CancellationToken.None;
            var stores = await _storeService.GetStoresAsync(Settings.SelectedMarket, Settings.SelectedLanguageCode, cancellationToken).ConfigureAwait(false);
            // With the flag off, the predicate is always true and every store passes.
            stores = stores.Where(x => _filterHasPayAndCollect ? x.HasPayAndCollect : true);
            var hasFilter = false;
            if (_storeLocations != null)
            {
                var ids = _storeLocations.Select(x => x.StoreId);
                stores = stores.Where(x => ids.Contains(x.Id));
                hasFilter = true;
            }
            var viewModels = new List<StoreViewModel>();

            if (_showVirtualStore)
            {
                viewModels.Add(new StoreViewModel(Settings.SelectedMarket, AppResources.Stock_AllStores, false));
            }
            
            List<StoreViewModel> newStores = stores.Select(x =>
            {
                // hasFilter tells each view model whether the list was narrowed by stock
                // locations.
                StoreViewModel store = new StoreViewModel(x, hasFilter);
                // If several stock entries share a StoreId, only the first is attached.
                var location = _storeLocations?.FirstOrDefault(s => s.StoreId == store.Id);
                if (location != null)
                {
                    store.SetStock(location);
                }

                return store;
            }).ToList();
            viewModels.AddRange(newStores);

            // The list is replaced only after the appearing animation finishes, then swapped in
            // one step on the UI thread.
            await ApperingAnimationCompletion.Task.ConfigureAwait(false);

            Dispatcher.RunOnUiThread(() =>
            {
                Stores?.ClearAndAdd(viewModels);
            });
        } 
        #endregion
    }
}
