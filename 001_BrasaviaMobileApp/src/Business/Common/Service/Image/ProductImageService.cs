/*
 * Builds URLs for product, article and energy declaration images, image files, barcodes and QR
 * codes on the product image API by appending Flurl path segments, and fetches a product's
 * per-article image file names from the app content API. Both base URLs are read once in the
 * constructor from BrasaviaApiHelper. The fetched list goes through the local machine cache for
 * CacheDuration.Default, and each file name is then turned into a full URL with GetFileImageUrl.
 * Fetch failures are logged and then rethrown.
 */
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Image
{
    public class ProductImageService : IProductImageService
    {

        private readonly IErrorLoggerService _logger;
        private readonly ILocalMachineCache _cache;

        private readonly string _productImageApiBaseUrl;
        private readonly string _appContentApiBaseUrl;

        public ProductImageService(IErrorLoggerService logger, ILocalMachineCache cache)
        {
            _logger = logger;
            _cache = cache;
            _productImageApiBaseUrl = BrasaviaApiHelper.PRODUCTIMAGES_API_BASE_URL;
            _appContentApiBaseUrl = BrasaviaApiHelper.MOBILEAPPCONTENT_API_BASE_URL;
        }

        public string GetFileImageUrl(string fileName)
        {
            // A null file name gives a null URL, so an article missing one image size gets a null
            // entry for that size.
            if (fileName == null)
            {
                return null;
            }
            return _productImageApiBaseUrl
                .AppendPathSegments("v1/Image/app/imagebyfilename", fileName);
        }

        public string GetProductImageUrl(int productId, int marketId, string size)
        {
            return GetEntityImageUrl("product", productId.ToString(), marketId, size);
        }

        public string GetArticleImageUrl(string articleId, int marketId, string size)
        {
            return GetEntityImageUrl("article", articleId, marketId, size);
        }

        /// <summary>
        /// The path carries product and market ids, e.g. product 42 in market 1 requests
        /// v1/Product/productimages/42/1 on the app content API.
        /// </summary>
        public async Task<IEnumerable<ImageModel>> GetProductImageUrlsAsync(int productId, int marketId, CancellationToken cancellationToken)
        {
            try
            {
                var articleImages = await _appContentApiBaseUrl
                    .AppendPathSegments("v1/Product/productimages", productId, marketId)
                    .GetCachedJsonAsync<IEnumerable<ArticleImageDto>>(_cache, CacheDuration.Default, cancellationToken)
                    .ConfigureAwait(false);

                // Select is deferred, so the file names are turned into URLs each time the caller
                // enumerates the result, after this method has returned and outside the try block.
                return articleImages.Select(i => 
                {
                    return new ImageModel
                    {
                        ArticleId = i.ArticleId,
                        SmallImageUrl = GetFileImageUrl(i.SmallImageFile),
                        LargeImageUrl = GetFileImageUrl(i.LargeImageFile),
                        XLargeImageUrl = GetFileImageUrl(i.XLargeImageFile)
                    };
                });
            }
            catch (Exception e)
            {
                // The bare throw rethrows the same exception with its stack trace, so callers
                // still see the failure after it is logged.
                _logger.TrackError(e, false);
                throw;
            }


        }

        public string GetBarcodeUrl(string content, int width, int height)
        {
            // Blank or whitespace-only content gives null rather than a barcode URL.
            if (string.IsNullOrWhiteSpace(content))
            {
                return null;
            }

            // Width and height are ints and never null, so both query parameters always appear,
            // e.g. content "123" at 200 by 80 gives
            // v1/Image/barcode/code128/123?width=200&height=80.
            return _productImageApiBaseUrl
                .AppendPathSegments("v1/Image/barcode/code128", content)
                .SetQueryParams(new { width, height }, NullValueHandling.Ignore);
        }

        public string GetQrCodeUrl(string content, int width, int height)
        {
            return _productImageApiBaseUrl
                .AppendPathSegments("v1/image/barcode/qr", content)
                .SetQueryParams(new { width, height }, NullValueHandling.Ignore);
        }

        public string GetEnergyDeclarationImageUrl(string articleId, int marketId, string size)
        {
            return GetEntityImageUrl("energy", articleId, marketId, size);
        }

        /// <summary>
        /// Segments follow the order type, size, id, market, e.g. article "A1", market 3, size "l"
        /// gives v1/Image/app/article/l/A1/3 on the product image base URL.
        /// </summary>
        private string GetEntityImageUrl(string type, string id, int marketId, string size)
        {
            return _productImageApiBaseUrl.AppendPathSegments("v1/Image/app", type, size, id, marketId);
        }
    }
}
