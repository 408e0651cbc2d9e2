/*
 * Backs a related-products section. RefreshData wraps incoming product models in item view models,
 * swaps them into Products on the UI thread, marks the section loaded, then fetches stock and
 * shelf data for them. StoreChanged refetches stock for the current items under another store.
 * ShowAll opens a full list built from the same items.
 */
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Stock;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Product.Item;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

// ReSharper disable once CheckNamespace
namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class RelatedProductsControlViewModel : MinimalBaseViewModel
    {
        private IStockService _stockService;
        private bool _showBorder;
        private TapCommand _showAll;

        public RelatedProductsControlViewModel(IStockService stockService)
        {
            Products = new ObservableRangeCollection<FakeProductItemViewModel>();
            _stockService = stockService;
        }

        public ObservableRangeCollection<FakeProductItemViewModel> Products { get; }

        public bool ShowBorder
        {
            get => _showBorder;
            set => Set(ref _showBorder, value);
        }

        /// <summary>
        /// The command is created on first access and then reused; it passes the models behind the
        /// current Products, and the analytics event is tracked only after navigation completes.
        /// </summary>
        public TapCommand ShowAll =>
            _showAll ?? (_showAll = new TapCommand(async () =>
            {
                await NavigationHelper.NavigateToGlobalSimpleProductListAsync(Products.Select(x => x.Model).ToList(), AppResources.ProductView_RelatedProducts).ConfigureAwait(false);
                ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    { AnalyticsParameter.ItemId, "related_product_all" },
                    { AnalyticsParameter.ContentType, "product" }
                });
            }));

        /// <summary>
        /// Lets the caller set the border and loaded state before any products arrive.
        /// </summary>
        public void Preset(bool hasData, bool hasBorder)
        {
            ShowBorder = hasBorder;
            IsLoaded = hasData;
        }

        // Load simple product list
        public void RefreshData(IEnumerable<Business.Common.Service.Product.ProductModel> products, int storeId, CancellationToken cancellationToken)
        {
            // Null or empty input returns early, so the existing Products and IsLoaded stay as
            // they were.
            if (products == null || !products.Any()) return;

            var viewModels = products.Select(x => new FakeProductItemViewModel(x, storeId, true, true)).ToList();

            // The item list is built off the UI thread; only the collection swap and the stock
            // update run on it.
            Dispatcher.RunOnUiThread(async () =>
            {
                Products.ClearAndAdd(viewModels);
                IsLoaded = true;

                // Load stock after, so we present the user with data faster
                await UpdateStockHelper.UpdateStockAndShelfForFakeProductsAsync(storeId, viewModels, _stockService, cancellationToken);
            });
        }

        public Task StoreChanged(int storeId, CancellationToken cancellationToken)
        {
            // An empty section skips the stock call and returns a completed task.
            if (!Products.Any()) return Task.CompletedTask;

            return UpdateStockHelper.UpdateStockAndShelfForFakeProductsAsync(storeId, Products, _stockService, cancellationToken);
        }
    }
}
