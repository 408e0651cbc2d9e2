/*
 * Loads and pages the products of one discover post. Each request is a SearchFilter built from the
 * header's store and filter pickers plus the post id, sent through the find service. The products
 * that come back are wrapped in ProductItemViewModel instances. The first page either resets the
 * header's filter groups or, when filtering, only updates their counts; later pages are fetched by
 * offset. A store change re-queries every loaded product in one request and updates each item's
 * stock on the UI thread.
 */
namespace Brasavia.Mobile.App.Features.Discover.ProductList
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Flurl.Http;
    using Brasavia.Mobile.App.Business.Common.Service.Find;
    using Brasavia.Mobile.App.Business.Common.Service.Product;
    using Brasavia.Mobile.App.Common.Commands;
    using Brasavia.Mobile.App.Common.Controls.List;
    using Brasavia.Mobile.App.Common.Controls.Navigation;
    using Brasavia.Mobile.App.Common.Service.Localization;
    using Brasavia.Mobile.App.Features.Product.Helper;
    using Brasavia.Mobile.App.Features.Product.Item;
    using Brasavia.Mobile.App.Features.Search.ListHeader;
    using Brasavia.Mobile.App.Features.Search.ListHeader.Filter;
    using GalaSoft.MvvmLight.Helpers;
    using Xamarin.Forms;

    /// <summary>
    /// Navigation query values "id" and "title" populate DiscoverPostId and Title; WhenEnter does
    /// nothing beyond wiring the header while the id is empty.
    /// </summary>
    [QueryProperty(nameof(DiscoverPostId), "id")]
    [QueryProperty(nameof(Title), "title")]
    public class DiscoverProductListViewModel : LoadMoreListViewModelBase<ProductItemViewModel>
    {
        private readonly IFindService findService;

        private TapCommand<ProductItemViewModel> selectItem;

        public SearchListHeaderViewModel Header { get; }

        public string DiscoverPostId { get; set; }

        /// <summary>
        /// The base class receives a page size of 20, and the header's action only sets IsBusy.
        /// </summary>
        public DiscoverProductListViewModel(IFindService findService)
            : base(pageSize: 20)
        {
            this.findService = findService;
            this.Header = new SearchListHeaderViewModel(
                new WeakAction(() =>
                {
                    IsBusy = true;
                }));
        }

        /// <summary>
        /// The command is created once on first access and reused; a null item is ignored.
        /// </summary>
        public TapCommand<ProductItemViewModel> SelectItem =>
            this.selectItem ??= new TapCommand<ProductItemViewModel>(
                async item =>
                {
                    if (item is null)
                    {
                        return;
                    }

                    var model = item.Model;
                    // The model's all-stores stock info is cleared before the model is passed to
                    // product page navigation.
                    model.AllStoresStockInfo = null;

                    await NavigationHelper.NavigateToProductPageAsync(item.Model)
                                          .ConfigureAwait(false);
                });

        protected override void WhenEnter()
        {
            // The header gets !IsLoaded plus weak callbacks for filter and store changes, so it is
            // told whether this is a first entry.
            this.Header.WhenEnter(
                !IsLoaded,
                new WeakAction(this, FilterChanged),
                new WeakAction(this, WhenStoreChanged),
                this.DiscoverPostId);

            if (string.IsNullOrEmpty(this.DiscoverPostId))
            {
                return;
            }

            // A fallback title is set only for the discount key and only when navigation supplied
            // no title.
            if (string.IsNullOrEmpty(Title) &&
                this.DiscoverPostId == Business.Common.Service.Discover.DiscoverService.DiscoverMyBrasaviaDiscountKey)
            {
                Title = AppResources.DiscoverView_MyBrasaviaDiscount_Type;
            }

            if (!IsLoaded)
            {
                // Passing false reaches RefreshAsync as isFiltering = false, so GetDataAsync
                // resets the filter picker rather than updating counts.
                Refresh.Execute(false);
            }
        }

        private void FilterChanged()
        {
            // The callback returns at once; the refresh runs on the thread pool and is not awaited
            // by the caller.
            Task.Run(async () => await FilterAsync().ConfigureAwait(false));
        }

        private void WhenStoreChanged()
        {
            Task.Run(async () => await UpdateStoreAsync().ConfigureAwait(false));
        }

        private async Task FilterAsync()
        {
            // A refresh with isFiltering = true keeps the user's filter groups and only updates
            // their hit counts.
            await this.InternalRefreshAsync(this.DiscoverPostId, true)
                      .ConfigureAwait(false);
        }

        protected override void WhenLeave()
        {
            this.Header.WhenLeave();
        }

        protected override async Task RefreshAsync(object parameter)
        {
            // The parameter must be a boxed bool, otherwise the cast throws.
            var isFiltering = (bool)parameter;

            await this.InternalRefreshAsync(this.DiscoverPostId, isFiltering)
                      .ConfigureAwait(false);
        }

        protected override async Task<LoadResult<ProductItemViewModel>> GetDataAsync(
            string discoverPostId,
            int pageSize,
            bool isFiltering,
            CancellationToken cancellationToken)
        {
            // The first page always starts at offset 0.
            var filter = this.CreateSearchFilter(discoverPostId, 0, pageSize);

            try
            {
                var result = await this.findService.GetSearchResultAsync(filter, cancellationToken)
                                                   .ConfigureAwait(false);
                var count = 0;
                var viewModels = new List<ProductItemViewModel>();
                // Total stays 0 unless products came back, while TotalProducts uses the hit count
                // regardless. For example, no products with 5 hits gives Total 0 and TotalProducts
                // 5.
                if (result?.Products?.Any() == true)
                {
                    viewModels.AddRange(result.Products.Select(model => new ProductItemViewModel(model, filter.StoreId, true, true)));
                    count += result.TotalNumberOfHits;
                }

                if (isFiltering)
                {
                    this.Header.FilterPicker.UpdateGroupCounts(result?.FilterGroups?.ToList());
                }
                else
                {
                    // A full reset replaces the groups with the response's groups, or an empty
                    // list when it has none.
                    this.Header.FilterPicker.Reset(
                        new SearchFilterContainer
                        {
                            Groups = result?.FilterGroups?.ToList() ?? new List<SearchFilterGroup>(),
                            Offset = 0,
                            PageSize = pageSize
                        });
                }

                return new LoadResult<ProductItemViewModel>
                {
                    Total = count,
                    TotalProducts = result?.TotalNumberOfHits ?? 0,
                    Items = viewModels.ToList()
                };
            }
            catch (FlurlHttpException)
            {
                // After either catch the method returns null, so the base class receives no result
                // for this load.
                this.ShowWebServiceExceptionMessage();
            }
            catch (Exception e)
            {
                Logger.TrackError(e);
            }

            return null;
        }

        protected override async Task<IEnumerable<ProductItemViewModel>> GetMoreDataAsync(
            int offset,
            int pageSize,
            CancellationToken cancellationToken)
        {
            // The post id is read from the property here, not passed in as it is for the first
            // page.
            var searchFilter = this.CreateSearchFilter(this.DiscoverPostId, offset, pageSize);

            try
            {
                var result = await this.findService.GetSearchResultAsync(searchFilter, cancellationToken)
                                       .ConfigureAwait(false);
                // A null response yields null; the store id from the same filter is passed to each
                // item.
                return result?.Products.Select(model => new ProductItemViewModel(model, searchFilter.StoreId, true, true))
                                        .ToList();
            }
            catch (FlurlHttpException)
            {
                this.ShowWebServiceExceptionMessage();
            }
            catch (Exception e)
            {
                Logger.TrackError(e);
            }

            // Failures are reported or logged, and null is returned as from a null response.
            return null;
        }

        protected override void AfterLoadItems(IEnumerable<ProductItemViewModel> viewModels, CancellationToken cancellationToken)
        {
            Dispatcher.RunOnUiThread(
                () =>
                {
                    // Further loading is enabled only when the product total is above zero, and
                    // the flag is set on the UI thread.
                    IsLoadMoreEnabled = TotalCountProducts > 0;
                });
        }

        private async Task UpdateStoreAsync()
        {
            // With nothing loaded there is no stock to update, so no request is made.
            if (Items is null || !Items.Any())
            {
                return;
            }

            // The store id is read before the request, from the same picker value the filter uses.
            var storeId = Header.StorePicker.Value.Id;
            try
            {
                // One request from offset 0 with Take equal to the loaded count covers every shown
                // item. For example, 40 loaded items gives From 0, Take 40.
                var result = await this.findService.GetSearchResultAsync(
                                                          this.CreateSearchFilter(this.DiscoverPostId, 0, this.LoadedCountProducts),
                                                          CancellationToken.None)
                                                      .ConfigureAwait(false);
                await Dispatcher.RunOnUiThreadAsync(
                                    () =>
                                    {
                                        foreach (var item in Items)
                                        {
                                            // Items are matched by product id; an item missing
                                            // from the response gets null stock info for the new
                                            // store.
                                            var model = result.Products.FirstOrDefault(x => x.Id == item.ProductId);
                                            item.StockAndStore.UpdateStockAndLocation(model?.AllStoresStockInfo, storeId);
                                        }
                                    });
            }
            catch (FlurlHttpException)
            {
                this.ShowWebServiceExceptionMessage();
            }
            catch (Exception e)
            {
                Logger.TrackError(e);
            }
        }

        private SearchFilter CreateSearchFilter(string discoverPostId, int offset, int pageSize)
        {
            // Sorting, stock-only and group selections all come from the header's current filter
            // value, and the query text is always empty.
            var filterContainer = this.Header.FilterPicker.Value;
            var filter = new SearchFilter
            {
                Query = string.Empty,
                StoreId = this.Header.StorePicker.Value.Id,
                LanguageCode = Settings.SelectedLanguageCode,
                From = offset,
                Take = pageSize,
                IsInStock = filterContainer.IsInStock,
                SortBy = filterContainer.SortBy,
                SortDir = filterContainer.SortDirection,
                FilterGroups = filterContainer.Groups
            };
            // The helper adds the discover post id parameters to the filter, since the query
            // itself carries no search text.
            ProductHelper.AddDiscoverIdSearchParameters(filter, discoverPostId);
            return filter;
        }
    }
}
