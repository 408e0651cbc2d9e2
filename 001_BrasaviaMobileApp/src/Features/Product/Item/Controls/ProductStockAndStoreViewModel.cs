/*
 * Holds one product's per-store stock list and turns it into the state of three child view models
 * (stock indicator, in-store location, virtual store selector) plus coming-soon and restock text.
 * Callers set the product identity and flags with Preset, then pass stock to
 * UpdateStockAndLocation or call ClearStockAndLocation. Both replace the list and run one refresh
 * pass. The refresh picks a virtual-store or local-store path from the store id, then works out
 * the coming-soon state and ETA text. StockLoaded is false for the whole pass and true at its end.
 */
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Store.Popup;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    public class ProductStockAndStoreViewModel : ObservableObject
    {
        /// <summary>
        /// Replaced with a new list on each update or clear rather than changed in place, so a list
        /// already returned by GetStockAndLocation keeps its old contents.
        /// </summary>
        private List<IStockModel> _stockAndStoreList;
        /// <summary>
        /// Backing field of StockLoaded, so false means a refresh is running or none has run yet.
        /// </summary>
        private bool _stockLoading;
        private bool _isVirtualStore;
        private bool _isComingSoon;
        private bool _isNew;
        private bool _isPhasedOut;
        private DateTime? _restockEta;
        private DateTime? _centralRestockEta;
        private string _restockEtaText;

        public SelectStorePickerViewModel StorePicker { get; }

        public LocationControlViewModel Location { get; }
        public VirtualStoreSelectorViewModel VirtualStoreSelector { get; }
        public StockIndicatorViewModel StockIndicator { get; }

        public ProductStockAndStoreViewModel(bool showLocation, bool showStockIndicator)
        {
            _stockAndStoreList = new List<IStockModel>();
            StorePicker = new SelectStorePickerViewModel();
            Location = new LocationControlViewModel(showLocation);
            VirtualStoreSelector = new VirtualStoreSelectorViewModel(showStockIndicator);
            StockIndicator = new StockIndicatorViewModel(showStockIndicator);

            StockLoaded = false;
        }

        public string GenericId { get; private set; }
        public string SingleArticleId { get; private set; }
        public int CurrentStoreId { get; private set; }
        public bool StockLoaded
        {
            get => _stockLoading;
            set
            {
                // The early return skips raising StockNotLoaded when nothing changed, because Set
                // alone would not stop that extra notification.
                if (value == _stockLoading)
                    return;

                Set(ref _stockLoading, value);
                RaisePropertyChanged(() => StockNotLoaded);
            }
        }
        public bool StockNotLoaded => !StockLoaded;
        public bool IsVirtualStore
        {
            get => _isVirtualStore;
            set => Set(ref _isVirtualStore, value);
        }
        public bool HasStockAndStoreList => _stockAndStoreList.Any();
        public bool IsComingSoon
        {
            get => _isComingSoon;
            set => Set(ref _isComingSoon, value);
        }
        public bool IsNew
        {
            get => _isNew;
            set => Set(ref _isNew, value);
        }
        public bool IsPhasedOut
        {
            get => _isPhasedOut;
            set => Set(ref _isPhasedOut, value);
        }
        public DateTime? RestockEta
        {
            get => _restockEta;
            set => Set(ref _restockEta, value);
        }
        public DateTime? CentralRestockEta
        {
            get => _centralRestockEta;
            set => Set(ref _centralRestockEta, value);
        }
        public string RestockEtaText
        {
            get => _restockEtaText;
            set => Set(ref _restockEtaText, value);
        }

        /// <summary>
        /// RefreshRestockEta reads IsNew and IsPhasedOut, so call this before
        /// UpdateStockAndLocation or ClearStockAndLocation.
        /// </summary>
        public void Preset(string genericId, string singleArticleId, bool isNew, bool isPhasedOut)
        {
            GenericId = genericId;
            SingleArticleId = singleArticleId;
            IsNew = isNew;
            IsPhasedOut = isPhasedOut;
        }

        public void UpdateStockAndLocation(IEnumerable<IStockModel> stockAndStore, int storeId)
        {
            _stockAndStoreList = new List<IStockModel>();

            // Null or empty input leaves the list empty, which sends the refresh down its hide
            // path.
            if (stockAndStore != null && stockAndStore.Any())
            {
                _stockAndStoreList.AddRange(stockAndStore.ToList());
            }

            RefreshStockAndLocation(storeId);
        }

        public List<IStockModel> GetStockAndLocation()
        {
            return _stockAndStoreList;
        }

        public void ClearStockAndLocation(int storeId)
        {
            _stockAndStoreList = new List<IStockModel>();

            RefreshStockAndLocation(storeId);
        }


        /// <summary>
        /// Only resets IsLoaded on the children; IsVirtualStore, IsComingSoon and the ETA values
        /// keep their current values.
        /// </summary>
        public void Hide()
        {
            StockIndicator.IsLoaded = false;
            Location.IsLoaded = false;
            VirtualStoreSelector.IsLoaded = false;
        }

        private void RefreshStockAndLocation(int storeId)
        {
            CurrentStoreId = storeId;
            StockLoaded = false;

            // With no stock the children are hidden, but the ETA step still runs. For a virtual
            // store holding a new, not phased-out product, an empty list counts as coming soon.
            if (!HasStockAndStoreList)
            {
                Hide();
                RefreshRestockEta(CurrentStoreId);
                StockLoaded = true;
                return;
            }

            var hasVirtualStore = StoreHelper.IsVirtualStore(CurrentStoreId);

            if (hasVirtualStore)
            {
                // Only entries with a positive QuantityIndicator reach the selector. For example,
                // quantities 0, 3 and 1 pass two entries.
                var storeIdsWhichHasArticleInStock = _stockAndStoreList.Where(m => m.QuantityIndicator > 0).ToList();
                ShowVirtualStore(storeIdsWhichHasArticleInStock);
            }
            else
            {
                var storeInfo = GetActiveStoreInfo();
                // There is no entry for the current store, so there is nothing to show for it.
                if (storeInfo == null)
                    Hide();
                else
                    ShowLocalStore(storeInfo.QuantityIndicator, storeInfo.QuantityFormatted, storeInfo.LocationInStore);
            }

            RefreshRestockEta(CurrentStoreId);
            StockLoaded = true;
        }

        /// <summary>
        /// Get stock and store info for current store
        /// </summary>
        public IStockModel GetActiveStoreInfo()
        {
            // If the list has several entries for one store, the first one wins.
            return _stockAndStoreList.FirstOrDefault(x => x.StoreId == CurrentStoreId);
        }

        private void ShowVirtualStore(List<IStockModel> storeIdsWhichHasArticleInStock)
        {
            IsVirtualStore = true;
            StockIndicator.IsLoaded = false;
            Location.IsLoaded = false;

            VirtualStoreSelector.Update(storeIdsWhichHasArticleInStock);
        }

        private void ShowLocalStore(int quantityIndicator, string quantityFormatted, string locationInStore)
        {
            IsVirtualStore = false;
            // On the local path the selector gets null instead of a list, and the indicator and
            // location are filled from the current store's entry.
            VirtualStoreSelector.Update(null);

            StockIndicator.Update(quantityIndicator, quantityFormatted);
            Location.Update(locationInStore);
        }

        private void RefreshRestockEta(int storeId)
        {
            //Virtual store
            if (StoreHelper.IsVirtualStore(storeId))
            {
                // Products that are not new, or are phased out, skip the virtual-store coming-soon
                // handling, so IsComingSoon keeps whatever value it had before.
                if (!IsNew) return;
                if (IsPhasedOut) return;

                // Coming soon when the list is empty or any store's entry is marked coming soon.
                IsComingSoon = !_stockAndStoreList.Any() || _stockAndStoreList.Any(x => x.IsComingSoon);

                if (IsComingSoon)
                {
                    //The product is coming so hide the indicator
                    Hide();
                    RestockEtaText = AppResources.ProductPage_IsComingSoon;
                }
            }
            //Store
            else
            {
                var storeStockItem = GetActiveStoreInfo();

                //If Stock item null, then no data, just return.
                if (storeStockItem == null) return;

                IsComingSoon = storeStockItem.IsComingSoon;
                if (IsComingSoon)
                {
                    //It is coming so hide the indicator
                    Hide();
                    // The ETAs are only copied while the item is coming soon; otherwise they keep
                    // their earlier values.
                    RestockEta = storeStockItem?.RestockEta;
                    CentralRestockEta = storeStockItem?.CentralRestockEta;
                    if (IsNew && !IsPhasedOut)
                    {
                        RestockEtaText = AppResources.ProductPage_IsComingSoon;
                    }
                    else
                    {
                        RestockEtaText = string.Empty;
                    }
                    // The store ETA takes priority over the central one, and only dates from today
                    // onward are shown. For example, a store ETA of yesterday with a central ETA
                    // of tomorrow gives the central text. A line break goes in only when the
                    // coming-soon text is already there.
                    if (RestockEta.HasValue && RestockEta.Value.Date >= DateTime.Today)
                    {
                        RestockEtaText += string.IsNullOrEmpty(RestockEtaText) ? string.Empty : Environment.NewLine;
                        RestockEtaText += String.Format(AppResources.ProductPage_RestockEta, RestockEta.Value.ToString("d"));
                    }
                    else if (CentralRestockEta.HasValue && CentralRestockEta.Value.Date >= DateTime.Today)
                    {
                        RestockEtaText += string.IsNullOrEmpty(RestockEtaText) ? string.Empty : Environment.NewLine;
                        RestockEtaText += String.Format(AppResources.ProductPage_CentralRestockEta, CentralRestockEta.Value.ToDynamicStockDateString());
                    }
                }
            }
        }
    }
}
