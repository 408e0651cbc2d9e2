/*
 * Shows a paged list of the products in one category and fills in stock and shelf details for the
 * store picked in the header. The category id and title arrive as navigation query values.
 * Entering the page wires the header's filter and store callbacks and runs a first load unless
 * items are already loaded. A filter change reloads the list, while a store change only refreshes
 * stock on the items already shown. Each fetched page becomes item view models and passes through
 * the stock update before the list receives it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.List;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Stock;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Find.ListHeader;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Search;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;

namespace Brasavia.Mobile.App.Features.Find
{
    /// <summary>
    /// The "id" query value sets CategoryId and the "title" value sets Title.
    /// </summary>
    [QueryProperty(nameof(CategoryId), "id")]
    [QueryProperty(nameof(Title), "title")]
    public class ProductListViewModel : LoadMoreListViewModelBase<ProductItemViewModel>
    {
        private readonly IProductService _productService;
        private readonly IStockService _stockService;
        private bool _isBusyChangingStore;
        private TapCommand<ProductItemViewModel> _selectItem;

        public ProductListHeaderViewModel Header { get; }

        public ProductListViewModel(IProductService productService, IStockService stockService) :
            base(20)
        {
            _productService = productService;
            _stockService = stockService;
            // The header turns the page's IsBusy on and off through these two actions.
            Header = new ProductListHeaderViewModel(new WeakAction(() => IsBusy = true), new WeakAction(() => IsBusy = false));
        }

        public bool IsBusyChangingStore
        {
            get => _isBusyChangingStore;
            set => Set(ref _isBusyChangingStore, value);
        }

        public string CategoryId
        {
            get;
            set;
        }

        /// <summary>
        /// The command is created on first access and then reused; a null item does nothing.
        /// </summary>
        public TapCommand<ProductItemViewModel> SelectItem => _selectItem ??
            (_selectItem = new TapCommand<ProductItemViewModel>(async (productViewModel) =>
            {
                if (productViewModel == null)
                {
                    return;
                }

                var productModel = productViewModel.Model;
                // The item's per-store stock is copied onto the model before navigation, so the
                // product page opens with stock for all stores.
                productModel.AllStoresStockInfo = productViewModel.StockAndStore.GetStockAndLocation()
                                    .Cast<ProductStockModel>().ToList();

                await NavigationHelper.NavigateToProductPageAsync(productModel).ConfigureAwait(false);

            }));

        protected override void WhenEnter()
        {
            // The header is told whether items are already loaded and is given Filtering and
            // WhenStoreChanged as callbacks for filter and store changes.
            Header.WhenEnter(IsLoaded, new WeakAction(this, Filtering), new WeakAction(this, WhenStoreChanged));

            if (!IsLoaded)
            {
                // False marks this as a non-filtering load, so GetDataAsync rebuilds the filter
                // options from the response.
                Refresh.Execute(false);
            }

            // The view event is tracked with the category id on every entry, including returns to
            // an already loaded list.
            Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.ViewItemList)
            {
                { AnalyticsParameter.ItemCategory, CategoryId }
            });
        }

        private void Filtering()
        {
            Dispatcher.RunOnUiThread(() =>
            {
                // True marks a filtering load, so the filter options the user is editing are kept
                // rather than reset.
                Refresh.Execute(true);
            });
        }

        protected override void WhenLeave()
        {
            Header.WhenLeave();
        }

        private void WhenStoreChanged()
        {
            // A store change before the first load is ignored, because the next load already uses
            // the newly picked store.
            if (!IsLoaded)
            {
                return;
            }

            // Only the stock of the items already in the list is refetched, on a background task,
            // with IsBusyChangingStore set on the UI thread before and after.
            Task.Run(async () =>
            {
                Dispatcher.RunOnUiThread(() => IsBusyChangingStore = true);
                await UpdateStockAndShelfAsync(Items).ConfigureAwait(false);
                Dispatcher.RunOnUiThread(() => IsBusyChangingStore = false);
            });
        }

        protected override Task RefreshAsync(object parameter)
        {
            // The parameter must be a boxed bool, or this cast throws.
            var isFiltering = (bool)parameter;
            return InternalRefreshAsync(CategoryId, isFiltering);
        }

        protected override async Task<LoadResult<ProductItemViewModel>> GetDataAsync(string parameter, int pageSize,
            bool isFiltering, CancellationToken cancellationToken)
        {
            int categoryId = SafeCastToInt(parameter);
            ProductListModel apiResult = null;

            try
            {
                // The first page always starts at offset 0 and uses the header's current store and
                // filter.
                apiResult = await _productService.GetProductsInCategory(categoryId, Settings.SelectedMarket,
                    Settings.SelectedLanguageCode, Header.StorePicker.Value.Id, 0, pageSize, Header.FilterPicker.Value,
                    cancellationToken).ConfigureAwait(false);
            }
            catch (Flurl.Http.FlurlHttpException)
            {
                // After a failed HTTP call the message is shown and apiResult stays null, so the
                // method returns null.
                ShowWebServiceExceptionMessage();
            }

            if (apiResult == null)
            {
                return null;
            }

            if (!isFiltering)
            {
                Header.FilterPicker.Reset(apiResult.Filter);
            }

            // Every product gets the store id that is selected at the moment of the call.
            var viewModels = apiResult.Products.Select(p => new ProductItemViewModel(p, Header.StorePicker.Value.Id, true, true)).ToList();
            await UpdateStockAndShelfAsync(viewModels).ConfigureAwait(false);

            // Total and TotalProducts both come from the response's product count.
            return new LoadResult<ProductItemViewModel>
            {
                Total = apiResult.TotalProducts,
                TotalProducts = apiResult.TotalProducts,
                Items = viewModels
            };
        }

        protected override async Task<IEnumerable<ProductItemViewModel>> GetMoreDataAsync(int offset, int pageSize,
            CancellationToken cancellationToken)
        {
            int categoryId = SafeCastToInt(CategoryId);
            ProductListModel apiResult = null;

            try
            {
                // Later pages repeat the same query from the given offset, so a store or filter
                // changed in between applies only to these new items.
                apiResult = await _productService.GetProductsInCategory(categoryId, Settings.SelectedMarket,
                    Settings.SelectedLanguageCode, Header.StorePicker.Value.Id, offset, pageSize, Header.FilterPicker.Value,
                    cancellationToken).ConfigureAwait(false);
            }
            catch (Flurl.Http.FlurlHttpException)
            {
                ShowWebServiceExceptionMessage();
            }

            if (apiResult == null)
            {
                return null;
            }

            // A response without a product list yields an empty page rather than null.
            var viewModels =
                apiResult.Products?.Select(p => new ProductItemViewModel(p, Header.StorePicker.Value.Id, true, true)).ToList() ??
                new List<ProductItemViewModel>();

            await UpdateStockAndShelfAsync(viewModels).ConfigureAwait(false);
            return viewModels;
        }

        protected override void AfterLoadItems(IEnumerable<ProductItemViewModel> viewModels,
            CancellationToken cancellationToken)
        {
            // Loading more stays enabled whenever the total product count is above zero.
            IsLoadMoreEnabled = TotalCountProducts > 0;
        }

        private async Task UpdateStockAndShelfAsync(IEnumerable<ProductItemViewModel> itemsToRefresh)
        {
            if (itemsToRefresh == null || !itemsToRefresh.Any())
            {
                return;
            }

            // Only items of the Product type need stock, and other result types are skipped.
            var productViewModels = itemsToRefresh.Where(x => x.ItemType == SearchResultItemType.Product);
            if (!productViewModels.Any())
            {
                return;
            }

            // CancellationToken.None keeps this update from being cancelled along with the page
            // load.
            await UpdateStockHelper.UpdateStockAndShelfForProductsAsync(Header.StorePicker.Value.Id,
                productViewModels, _stockService, CancellationToken.None).ConfigureAwait(false);
        }
    }
}
