/*
 * Gets stock levels and shelf locations for products or articles in one store and joins them into
 * stock models. Ids are joined into one comma-separated string that Flurl POSTs to the stock API
 * and the shelf-location API; each response is cached in the shared local cache for
 * CacheDuration.Default, and a 404 is allowed instead of thrown. For a virtual store, stock is
 * requested without a store id in the path and narrowed to its block of 100 store ids, and no
 * shelf locations are fetched. Product calls log and rethrow errors; article calls log and return
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl;
using Flurl.Http;

namespace Brasavia.Mobile.App.Business.Common.Service.Stock
{
    public class StockService : IStockService
    {
        private readonly ILocalMachineCache _cache;
        private readonly IErrorLoggerService _logger;
        private readonly string _stockApiBaseUrl;
        private readonly string _shelfApiBaseUrl;

        public StockService(ILocalMachineCache cache, IErrorLoggerService logger)
        {
            _cache = cache;
            _logger = logger;
            _stockApiBaseUrl = BrasaviaApiHelper.STOCK_API_BASE_URL;
            _shelfApiBaseUrl = BrasaviaApiHelper.SHELFLOCATION_API_BASE_URL;
        }

        /// <summary>
        /// Null ids throw before the try, so that error isn't logged. An empty sequence joins to an
        /// empty string, and both private calls then return empty lists without making any request.
        /// </summary>
        public async Task<IEnumerable<ProductStockModel>> GetProductsStockInfoAsync(int storeId, IEnumerable<int> productIds, CancellationToken cancellationToken)
        {
            if (productIds == null)
            {
                throw new ArgumentNullException(nameof(productIds));
            }
            try
            {
                // For ids [12, 34] this is "12,34", reused as the body of both requests.
                var productIdString = string.Join(",", productIds);
                // Both requests start before the await, so they run at the same time; if either
                // fails, WhenAll rethrows and the catch logs and rethrows it.
                var stocktask = GetProductsStockInfoAsync(storeId, productIdString, cancellationToken);
                var locationTask = GetProductsShelfLocationsAsync(storeId, productIdString, cancellationToken);

                await Task.WhenAll(stocktask, locationTask).ConfigureAwait(continueOnCapturedContext: false);

                // Result doesn't block here, since WhenAll has finished both tasks.
                var stock = stocktask.Result;

                // A null stock result, which the virtual-store branch returns when its response is
                // null, becomes an empty list.
                if (stock == null)
                {
                    return new List<ProductStockModel>();
                }

                var stockLookup = stocktask.Result.ToLookup(s => s.ProductId);
                // Null when the location call produced null; every row then gets no location.
                var shelfLookup = locationTask.Result?.ToLookup(s => s.ProductId);

                return stock.Select(s =>
                {
                    // A product id that occurs in more than one stock row gets no location on any
                    // of them. With rows for 12, 12 and 34, both rows for 12 are built with null
                    // and 34 gets its first location.
                    if (stockLookup.All(x => x.Key != s.ProductId) || stockLookup[s.ProductId].Count() != 1)
                    {
                        return s.ToModel(null);
                    }

                    // An ILookup indexer returns an empty sequence for a missing key, so loc is
                    // null only when shelfLookup is null; an id with no location reaches
                    // FirstOrDefault and passes null.
                    var loc = shelfLookup?[s.ProductId];

                    if (loc == null)
                    {
                        return s.ToModel(null);
                    }

                    return s.ToModel(loc.FirstOrDefault());
                }).ToList();
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        private async Task<IEnumerable<ProductStockDto>> GetProductsStockInfoAsync(int storeId, string productIds, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(productIds))
            {
                return new List<ProductStockDto>();
            }

            // A virtual store's stock comes from the path without a store id and holds rows from
            // other stores, so only those in this store's range are kept; for store 300 that is
            // rows for stores 300 to 399.
            if (StoreHelper.IsVirtualStore(storeId))
            {
                var stockItems = await _stockApiBaseUrl
                                                            .AppendPathSegments("v1/stock/products")
                                                            .AllowHttpStatus(HttpStatusCode.NotFound)
                                                            .PostCachedJsonAsync<IEnumerable<ProductStockDto>>(productIds, _cache, CacheDuration.Default, cancellationToken)
                                                            .ConfigureAwait(continueOnCapturedContext: false);
                return stockItems?.Where(s => IsInSameMarket(storeId, s.StoreId));
            }

            return await _stockApiBaseUrl
                .AppendPathSegments("v1/stock/products", storeId)
                .AllowHttpStatus(HttpStatusCode.NotFound)
                .PostCachedJsonAsync<IEnumerable<ProductStockDto>>(productIds, _cache, CacheDuration.Default, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Virtual stores get no shelf lookup; the empty list leaves every product without a
        /// location.
        /// </summary>
        private async Task<IEnumerable<ProductShelfLocationDto>> GetProductsShelfLocationsAsync(int storeId, string productIds, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(productIds) || StoreHelper.IsVirtualStore(storeId))
            {
                return new List<ProductShelfLocationDto>();
            }

            return await _shelfApiBaseUrl
                .AppendPathSegments("v1/ShelfLocation/products", storeId)
                .AllowHttpStatus(HttpStatusCode.NotFound)
                .PostCachedJsonAsync<IEnumerable<ProductShelfLocationDto>>(productIds, _cache, CacheDuration.Default, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Unlike the product method, stock and locations are fetched one after the other. getArea
        /// picks the v2 shelf endpoint instead of v1.
        /// </summary>
        public async Task<IEnumerable<ArticleStockModel>> GetArticlesStockInfoAsync(int storeId, IEnumerable<string> articleIds, bool getArea = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (articleIds == null)
            {
                throw new ArgumentNullException(nameof(articleIds));
            }
            try
            {
                var articleIdString = string.Join(",", articleIds);
                var stock = await GetArticlesStockInfoAsync(storeId, articleIdString, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                var location = default(IEnumerable<ArticleShelfLocationDto>);
                if (getArea)
                {
                    location = await GetArticleShelfLocationsWithAreaAsync(storeId, articleIdString, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                }
                else
                {
                    location = await GetArticleShelfLocationsAsync(storeId, articleIdString, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                }

                // Built with null-conditionals before the null check, so a null stock or location
                // result doesn't throw here.
                var stockLookup = stock?.ToLookup(s => s.ArticleId);
                var shelfLookup = location?.ToLookup(s => s.ArticleId);

                if (stock == null)
                {
                    return Enumerable.Empty<ArticleStockModel>();
                }

                // Returned unmaterialized: the projection runs when the caller enumerates, outside
                // this try, so exceptions from ToModel then aren't caught or logged here.
                return stock.Select(s =>
                {
                    if (stockLookup.All(x => x.Key != s.ArticleId))
                    {
                        return s.ToModel(null);
                    }

                    var matchingArticles = stockLookup[s.ArticleId];
                    // The lookup indexer never returns null; an id in more than one stock row gets
                    // no location, as in the product method.
                    if (matchingArticles == null || matchingArticles.Count() != 1)
                    {
                        return s.ToModel(null);
                    }

                    var shelfLocations = shelfLookup?[s.ArticleId];

                    return shelfLocations == null ? s.ToModel(null) : s.ToModel(shelfLocations.FirstOrDefault());
                });
            }
            catch (Exception ex)
            {
                // Every failure, cancellation included, is logged and turned into an empty list
                // instead of being rethrown.
                _logger.TrackError(ex);
                return new List<ArticleStockModel>();
            }
        }

        private async Task<IEnumerable<ArticleStockDto>> GetArticlesStockInfoAsync(int storeId, string articleIds, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(articleIds))
            {
                return new List<ArticleStockDto>();
            }

            if (StoreHelper.IsVirtualStore(storeId))
            {
                var stockItems = await _stockApiBaseUrl
                    .AppendPathSegments("v1/stock")
                    .AllowHttpStatus(HttpStatusCode.NotFound)
                    .PostCachedJsonAsync<IEnumerable<ArticleStockDto>>(articleIds, _cache, CacheDuration.Default, cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false);

                return stockItems?.Where(s => IsInSameMarket(storeId, s.StoreId));
            }

            return await _stockApiBaseUrl.AppendPathSegments("v1/stock", storeId)
                .AllowHttpStatus(HttpStatusCode.NotFound)
                .PostCachedJsonAsync<IEnumerable<ArticleStockDto>>(articleIds, _cache, CacheDuration.Default, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// The v1 endpoint; like the v2 call below, it returns an empty list without a request for
        /// blank ids or virtual stores.
        /// </summary>
        private async Task<IEnumerable<ArticleShelfLocationDto>> GetArticleShelfLocationsAsync(int storeId, string articleIds, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(articleIds) || StoreHelper.IsVirtualStore(storeId))
            {
                return new List<ArticleShelfLocationDto>();
            }

            return await _shelfApiBaseUrl
                                        .AppendPathSegments("v1/ShelfLocation", storeId)
                                        .AllowHttpStatus(HttpStatusCode.NotFound)
                                        .PostCachedJsonAsync<IEnumerable<ArticleShelfLocationDto>>(articleIds, _cache, CacheDuration.Default, cancellationToken);
        }

        /// <summary>
        /// Like the v1 call, a 404 is allowed here and may yield null, which leaves the stock
        /// without shelf locations.
        /// </summary>
        private async Task<IEnumerable<ArticleShelfLocationDto>> GetArticleShelfLocationsWithAreaAsync(int storeId, string articleIds, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(articleIds) || StoreHelper.IsVirtualStore(storeId))
            {
                return new List<ArticleShelfLocationDto>();
            }

            return await _shelfApiBaseUrl
                                        .AppendPathSegments("v2/ShelfLocation", storeId)
                                        .AllowHttpStatus(HttpStatusCode.NotFound)
                                        .PostCachedJsonAsync<IEnumerable<ArticleShelfLocationDto>>(articleIds, _cache, CacheDuration.Default, cancellationToken);
        }

        /// <summary>
        /// Treats the given store id as the start of a block of 100: for 300, store ids 300 to 399
        /// match and 400 does not.
        /// </summary>
        private static bool IsInSameMarket(int currentMarketStoreId, int storeId)
        {
            return storeId >= currentMarketStoreId && storeId < currentMarketStoreId + 100;
        }
    }
}
