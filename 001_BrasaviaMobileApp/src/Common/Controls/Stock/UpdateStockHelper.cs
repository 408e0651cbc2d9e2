/*
 * Refreshes the per-store stock and shelf data shown on product and article view models. Each
 * public method skips items whose StockAndStore already holds a list for the requested store. It
 * sends the remaining product or article ids to IStockService, then hands the results to UpdateUI,
 * normally through the UI dispatcher because the awaits use ConfigureAwait(false). UpdateUI
 * matches stock records to each StockAndStore by generic id or single article id, and clears stock
 * when the data is null. Web service errors show a message, and any other exception is logged
 * rather than rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Flurl.Http;

namespace Brasavia.Mobile.App.Common.Controls.Stock;

public static class UpdateStockHelper
{
    /// <summary>
    /// Fetches stock for one product by its GenericId, which must parse as an int; a non-numeric id
    /// throws inside the try and is logged by the general catch.
    /// </summary>
    public static async Task UpdateStockAndShelfForProductsAsync(int storeId,
        ProductStockAndStoreViewModel stockAndStore, IStockService stockService, CancellationToken cancellationToken)
    {
        try
        {
            if (stockAndStore == null)
            {
                return;
            }

            // Stock is already loaded for this store, so no request is made; a list loaded for
            // store 3 still triggers a fetch when storeId is 7.
            if (stockAndStore.HasStockAndStoreList && stockAndStore.CurrentStoreId == storeId)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(stockAndStore.GenericId))
            {
                return;
            }

            var genId = int.Parse(stockAndStore.GenericId);

            var stockForProducts = await stockService
                .GetProductsStockInfoAsync(storeId, new List<int> {genId}, cancellationToken)
                .ConfigureAwait(false);

            // The continuation after ConfigureAwait(false) may run off the UI thread, so the view
            // model update is dispatched back to it.
            ViewModelLocator.Dispatcher.RunOnUiThread(() =>
            {
                UpdateUI(storeId, new List<ProductStockAndStoreViewModel> { stockAndStore }, stockForProducts, cancellationToken);
            });
        }
        catch (FlurlHttpException ex)
        {
            await App.ShowWebServiceExceptionMessage();
        }
        catch (Exception e)
        {
            ViewModelLocator.Logger.TrackError(e);
        }
    }

    /// <summary>
    /// Splits a mix of items: those without an ArticleModel are fetched by product id, those with
    /// one by article id, and both result sets are merged before a single UI update.
    /// </summary>
    public static async Task UpdateStockAndShelfForFakeProductsAsync(int storeId, IEnumerable<FakeProductItemViewModel> items, IStockService stockService, CancellationToken cancellationToken)
    {
        try
        {
            if (items == null || !items.Any())
            {
                return;
            }

            // This is a deferred query, so it is re-evaluated by each Any and Where below; items
            // should not change while this method runs.
            var filteredItems = items.Where(p => p.IsLoaded && (!p.StockAndStore.HasStockAndStoreList || !(p.StockAndStore.CurrentStoreId == storeId)));

            if (!filteredItems.Any())
            {
                return;
            }

            var products = filteredItems.Where(x => x.ArticleModel == null);
            var articles = filteredItems.Where(x => x.ArticleModel != null);
            var stockModels = new List<IStockModel>();

            var productIds = products.Select(x => x.ProductId).ToList();
            if (productIds.Any())
            {
                var stockForProducts = await stockService
                    .GetProductsStockInfoAsync(storeId, productIds, cancellationToken)
                    .ConfigureAwait(false);
                
                stockModels.AddRange(stockForProducts);
            }

            var articleIds = articles.Select(x => x.ArticleModel.ArticleId).ToList();
            if (articleIds.Any())
            {
                var stockForArticles = await stockService
                    .GetArticlesStockInfoAsync(storeId, articleIds, false, cancellationToken)
                    .ConfigureAwait(false);

                stockModels.AddRange(stockForArticles);
            }
            
            // When neither request returned records, nothing is dispatched, so existing stock is
            // kept rather than cleared.
            if (!stockModels.Any())
            {
                return;
            }

            ViewModelLocator.Dispatcher.RunOnUiThread(() =>
            {
                // Every item's StockAndStore is passed here, not only the filtered ones; items
                // with no matching record get an empty sequence from UpdateUI's match.
                UpdateUI(storeId, items.Select(x => x.StockAndStore), stockModels, cancellationToken);
            });
        }
        catch (FlurlHttpException ex)
        {
            await App.ShowWebServiceExceptionMessage();
        }
        catch (Exception e)
        {
            ViewModelLocator.Logger.TrackError(e);
        }
    }

    /// <summary>
    /// With runOnUiThread false, UpdateUI runs on whatever thread resumes after the await, and
    /// handling that thread is left to the caller.
    /// </summary>
    public static async Task UpdateStockAndShelfForProductsAsync(int storeId,
        IEnumerable<ProductItemViewModel> products, IStockService stockService, CancellationToken cancellationToken, bool runOnUiThread = true)
    {
        try
        {
            if (products == null || !products.Any())
            {
                return;
            }

            // Collects the product ids of loaded items whose stock is missing or was loaded for a
            // different store.
            var stockModels = products.Where(p =>
                    p.IsLoaded && (!p.StockAndStore.HasStockAndStoreList || !(p.StockAndStore.CurrentStoreId == storeId)))
                .Select(p => p.ProductId).ToList();

            if (!stockModels.Any())
            {
                return;
            }

            var stockForProducts = await stockService
                .GetProductsStockInfoAsync(storeId, stockModels, cancellationToken)
                .ConfigureAwait(false);

            if (runOnUiThread)
            {
                ViewModelLocator.Dispatcher.RunOnUiThread(() =>
                {
                    UpdateUI(storeId, products.Select(x => x.StockAndStore), stockForProducts, cancellationToken);
                });
            }
            else
            {
                UpdateUI(storeId, products.Select(x => x.StockAndStore), stockForProducts, cancellationToken);
            }
        }
        catch (FlurlHttpException ex)
        {
            await App.ShowWebServiceExceptionMessage();
        }
        catch (Exception e)
        {
            ViewModelLocator.Logger.TrackError(e);
        }
    }
    
    /// <summary>
    /// No GenericId is needed here, because the given article id is sent as is and UpdateUI can
    /// match it through the item's SingleArticleId.
    /// </summary>
    public static async Task UpdateStockAndShelfForProductSingleArticle(int storeId,
        string articleId, ProductStockAndStoreViewModel stockAndStore, IStockService stockService, CancellationToken cancellationToken,
        bool runOnUiThread = true)
    {
        try
        {
            if (stockAndStore == null)
            {
                return;
            }

            if (stockAndStore.HasStockAndStoreList && stockAndStore.CurrentStoreId == storeId)
            {
                return;
            }

            var stockForArticles = await stockService
                .GetArticlesStockInfoAsync(storeId, new List<string>{articleId}, false, cancellationToken)
                .ConfigureAwait(false);

            ViewModelLocator.Dispatcher.RunOnUiThread(() =>
            {
                UpdateUI(storeId, new List<ProductStockAndStoreViewModel> { stockAndStore }, stockForArticles, cancellationToken);
            });
        }
        catch (FlurlHttpException ex)
        {
            await App.ShowWebServiceExceptionMessage();
        }
        catch (Exception e)
        {
            ViewModelLocator.Logger.TrackError(e);
        }
    }

    public static async Task UpdateStockAndShelfForArticlesAsync(int storeId,
        IEnumerable<ArticleItemViewModel> articles, IStockService stockService, CancellationToken cancellationToken, bool runOnUiThread = true)
    {
        try
        {
            if (articles == null || !articles.Any())
            {
                return;
            }

            // Uses the same filter as for products: the item is loaded, and its stock is missing
            // or was loaded for another store.
            var articleIds = articles.Where(a =>
                    a.IsLoaded && (!a.StockAndStore.HasStockAndStoreList || !(a.StockAndStore.CurrentStoreId == storeId)))
                .Select(a => a.ArticleId).ToList();

            if (!articleIds.Any())
            {
                return;
            }

            var stockForArticles = await stockService
                .GetArticlesStockInfoAsync(storeId, articleIds, false, cancellationToken)
                .ConfigureAwait(false);

            if (runOnUiThread)
            {
                ViewModelLocator.Dispatcher.RunOnUiThread(() =>
                {
                    UpdateUI(storeId, articles.Select(x => x.StockAndStore), stockForArticles, cancellationToken);
                });
            }
            else
            {
                UpdateUI(storeId, articles.Select(x => x.StockAndStore), stockForArticles, cancellationToken);
            }
        }
        catch (FlurlHttpException ex)
        {
            await App.ShowWebServiceExceptionMessage();
        }
        catch (Exception e)
        {
            ViewModelLocator.Logger.TrackError(e);
        }
    }

    /// <summary>
    /// An exception stops the loop, leaving later items unchanged, and is logged so it does not
    /// escape the dispatcher callback.
    /// </summary>
    private static void UpdateUI(int storeId, IEnumerable<ProductStockAndStoreViewModel> items,
        IEnumerable<IStockModel> stockData, CancellationToken cancellationToken)
    {
        try
        {
            // A cancelled request leaves the items untouched even though data was already fetched.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (items == null || !items.Any())
            {
                return;
            }

            //update the stockvalue on the items
            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                // Null data clears this store's stock on each item instead of leaving stale
                // values.
                if (stockData == null)
                {
                    item.ClearStockAndLocation(storeId);
                    continue;
                }

                // A record matches on the item's GenericId, or on SingleArticleId when that is
                // set, so one item can receive records for both its product and its single
                // article.
                var stock = stockData.Where(x => x.GenericId == item.GenericId || (item.SingleArticleId != null && x.GenericId == item.SingleArticleId));
                item.UpdateStockAndLocation(stock, storeId);
            }
        }
        catch (Exception e)
        {
            ViewModelLocator.Logger.TrackError(e);
        }
    }

}
