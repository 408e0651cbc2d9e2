/*
 * Backs a section of recommended products: RefreshData wraps incoming article models in
 * FakeProductItemViewModel items, swaps them into Articles on the UI thread and then fetches stock
 * and shelf data for the given store. StoreChanged reruns that stock lookup on the current items
 * for another store. ShowAll opens a full product list built from the same items and logs an
 * analytics event. Preset sets the border and loaded flags before data arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Stock;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Product.Item;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    public class RecommendedProductsControlViewModel : MinimalBaseViewModel
    {
        private readonly IStockService _stockService;

        private bool _showBorder;

        private TapCommand _showAll;

        public RecommendedProductsControlViewModel(IStockService stockService)
        {
            Articles = new ObservableRangeCollection<FakeProductItemViewModel>();

            _stockService = stockService;
        }

        public ObservableRangeCollection<FakeProductItemViewModel> Articles { get; }

        public bool ShowBorder
        {
            get => _showBorder;
            set => Set(ref _showBorder, value);
        }

        public TapCommand ShowAll
        {
            get
            {
                // Created once on first access and cached in _showAll, so bindings reuse the same
                // command instance.
                return _showAll ?? (_showAll = new TapCommand(
                    async () =>
                    {
                        // Navigation is awaited first, so the analytics event is tracked only
                        // after it completes.
                        await NavigationHelper.NavigateToGlobalSimpleProductListAsync(
                            Articles.Select(x => x.ArticleModel).ToList(),
                            AppResources.ProductView_RecommendedArticles).ConfigureAwait(false);
                
                        ViewModelLocator.Analytics.TrackEvent(new AnalyticsEvent(AnalyticsEventName.SelectContent)
                        {
                            { AnalyticsParameter.ItemId, "recommended_product_all" },
                            { AnalyticsParameter.ContentType, "product" }
                        });
                    }, false));
            }
        }

        public void Preset(bool hasData, bool hasBorder)
        {
            ShowBorder = hasBorder;
            IsLoaded = hasData;
        }

        public void RefreshData(IEnumerable<Business.Common.Service.Product.ArticleModel> articles, int storeId, CancellationToken cancellationToken)
        {
            // Null or empty input returns early, so the items already shown and IsLoaded keep
            // their previous values.
            if (articles == null || !articles.Any()) return;

            // Item view models are built on the calling thread; only the collection change is
            // marshalled to the UI thread.
            var viewModels = articles.Select(x => new FakeProductItemViewModel(x, storeId, true, true)).ToList();
            
            Dispatcher.RunOnUiThread(async () =>
            {
                Articles.ClearAndAdd(viewModels);
                IsLoaded = true;

                // The stock lookup starts after the items are in the collection, so they appear
                // before their stock and shelf values are filled in.
                await UpdateStockHelper.UpdateStockAndShelfForFakeProductsAsync(storeId, viewModels, _stockService, cancellationToken);
            });
        }

        public Task StoreChanged(int storeId, CancellationToken cancellationToken)
        {
            // With no items loaded there is nothing to look up for the new store.
            if (!Articles.Any()) return Task.CompletedTask;
            return UpdateStockHelper.UpdateStockAndShelfForFakeProductsAsync(storeId, Articles, _stockService, cancellationToken);
        }
    }
}
