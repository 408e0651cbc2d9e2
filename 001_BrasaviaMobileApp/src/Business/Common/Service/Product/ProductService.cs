/*
 * Fetches products from the mobile app content API over HTTP with Flurl and turns the payloads
 * into app models. Each public method builds a URL from the base address stored at construction
 * and reads JSON through GetCachedJsonAsync with the shared local cache and the default duration.
 * It then maps the result with ToModel and the image service. Any exception is logged and
 * rethrown. GetProductsInCategory also turns an optional filter into a query parameter through
 * GetJsonFilter.
 */
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Product
{
    public class ProductService : IProductService
    {
        readonly IErrorLoggerService _logger;
        readonly IAnalyticsService _analyticsService;
        readonly ILocalMachineCache _cache;
        readonly IProductImageService _productImageService;

        readonly string _appContentApiBaseUrl;

        readonly JsonSerializerSettings _jsonSerializerSettings;

        public ProductService(IErrorLoggerService logger,
            IAnalyticsService analyticsService, ILocalMachineCache cache, IProductImageService productImageService)
        {
            _logger = logger;
            _analyticsService = analyticsService;
            _cache = cache;
            _productImageService = productImageService;

            _appContentApiBaseUrl = BrasaviaApiHelper.MOBILEAPPCONTENT_API_BASE_URL;

            // NullValueHandling.Ignore drops unset nullable flags from the filter JSON, so the
            // query carries only the flags a caller set. Formatting.None keeps the value compact.
            _jsonSerializerSettings = new JsonSerializerSettings
            {
                Formatting = Formatting.None,
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
        }

        public async Task<ProductModelWithArticles> GetProductWithArticlesAsync(int productId, int marketId, string languageCode, int storeId, CancellationToken cancellationToken)
        {
            try
            {
                // The path is v1/Product/product/{productId}/{languageCode}/{marketId}.
                var json = await _appContentApiBaseUrl.AppendPathSegments("v1", "Product", "product", productId, languageCode, marketId)
                               .GetCachedJsonAsync<AppContentProductDto>(_cache, CacheDuration.Default, cancellationToken).ConfigureAwait(false);

                return json.ToModel(languageCode, marketId, _productImageService);
            }
            catch (Exception ex)
            {
                // throw; rethrows the same exception with its stack trace after logging;
                // cancellation exceptions take this path too.
                _logger.TrackError(ex);
                throw;
            }
        }

        public async Task<ProductListModel> GetProductsInCategory(int categoryId, int marketId, string languageCode, int storeId, int offset, int numberOfRows, ProductListFilter filter, CancellationToken cancellationToken)
        {
            try
            {
                // For example, categoryId 12, languageCode sv, marketId 1, offset 0, numberOfRows
                // 20 and storeId 5 give
                // .../v1/Product/incategory/12/sv/1?offset=0&numberOfRows=20&StoreId=5.
                var url = _appContentApiBaseUrl.AppendPathSegments("v1", "Product", "incategory", categoryId, languageCode, marketId)
                                   .SetQueryParams(new { offset, numberOfRows }, Flurl.NullValueHandling.Ignore);

                // The return value is not needed, because Flurl's Url.SetQueryParam changes the
                // Url instance in place.
                url.SetQueryParam("StoreId", storeId, Flurl.NullValueHandling.Ignore);

                if (filter != null)
                {
                    var json = GetJsonFilter(filter);
                    // Passing false for isEncoded makes Flurl URL-encode the JSON text, so its
                    // quotes and braces survive inside the query string.
                    url = url.SetQueryParam("filter", json, false, Flurl.NullValueHandling.Ignore);
                }

                var json2 = await url.GetCachedJsonAsync<FilterResult<AppContentListProductDto>>(_cache, CacheDuration.Default, cancellationToken).ConfigureAwait(false);

                var result = new ProductListModel
                {
                    Products = json2.Result.Select(p => p.ToModel(languageCode, marketId, _productImageService, new System.Collections.Generic.List<ProductStockModel>())).ToList(),
                    TotalProducts = json2.Total,
                    Filter = json2.Filter
                };

                return result;
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        private string GetJsonFilter(ProductListFilter filter)
        {
            // Properties whose Values are null or empty are dropped. A null FilterProperties
            // yields null here and becomes an empty sequence below.
            var properties = filter.FilterProperties?.Where(p => p.Values != null && p.Values.Any())
                .ToList();
            // A new filter object is serialized rather than the caller's, so the caller's instance
            // stays unchanged and a null Sort falls back to SORT_RECOMMENDED.
            var filterForPost = new ProductListFilter
            {
                Sort = filter.Sort ?? new[] { "SORT_RECOMMENDED" },
                FilterProperties = properties ?? Enumerable.Empty<FilterProperty>(),
                IsNew = filter.IsNew,
                IsTested = filter.IsTested,
                IsPriceReduced = filter.IsPriceReduced,
                ShouldShowOnlyAvailableProductsForSelectedStore = filter.ShouldShowOnlyAvailableProductsForSelectedStore
            };

            var json = JsonConvert.SerializeObject(filterForPost, _jsonSerializerSettings);

            return json;
        }
    }
}
