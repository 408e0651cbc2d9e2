/*
 * Loads articles from the article API through cache-aware Flurl extensions and converts them with
 * ToModel. GetArticleAsync fetches a single article and then that article's stock for a store, and
 * passes the first stock entry into the conversion. GetArticlesAsync posts a list of ids and
 * converts the results without stock. Failures are logged and rethrown; in the batch method, a
 * cancellation wrapped inside another exception is rethrown unwrapped and without logging.
 */
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Article
{
    public class ArticleService : IArticleService
    {
        private readonly IErrorLoggerService _logger;
        private readonly ILocalMachineCache _cache;
        private readonly IProductImageService _productImageService;
        private readonly IStockService _stockService;

        private readonly string _articlesApiBaseUrl;

        public ArticleService(
            IErrorLoggerService logger,
            ILocalMachineCache cache,
            IProductImageService productImageService,
            IStockService stockService)
        {
            _logger = logger;
            _cache = cache;
            _productImageService = productImageService;
            _stockService = stockService;

            _articlesApiBaseUrl = BrasaviaApiHelper.ARTICLES_API_BASE_URL;
        }

        public async Task<ArticleModel> GetArticleAsync(string articleId, string languageCode, int marketId, int storeId, string imageSize, CancellationToken cancellationToken)
        {
            try
            {
                // Cached for CacheDuration.Default, keyed by the extension on this request.
                var article = await _articlesApiBaseUrl
                    .AppendPathSegments("v1/Article", articleId, languageCode, marketId)
                    .GetCachedJsonAsync<ArticleDto>(_cache, CacheDuration.Default, cancellationToken).ConfigureAwait(false);

                // Stock is requested after the article, not in parallel, for this one id only. The
                // first entry is passed to ToModel, or null when the stock result is null or
                // empty.
                var stockArticles = await _stockService.GetArticlesStockInfoAsync(storeId, new[] { articleId }, false, cancellationToken).ConfigureAwait(false);

                return article.ToModel(languageCode, marketId, imageSize, _productImageService, stockArticles?.FirstOrDefault());
            }
            catch (Exception exception)
            {
                _logger.TrackError(exception);
                throw;
            }
        }

        public async Task<IEnumerable<ArticleModel>> GetArticlesAsync(IEnumerable<string> articleIds, string languageCode, int marketId, int storeId, string imageSize, CancellationToken cancellationToken)
        {
            try
            {
                // A null or empty id list returns null, whereas a null response below yields an
                // empty list, so callers can see either.
                if (articleIds == null || !articleIds.Any())
                    return null;

                var articlesDto = await _articlesApiBaseUrl
                    .AppendPathSegments("v2/Article/articles", languageCode, marketId)
                    .PostCachedJsonAsync<IEnumerable<ArticleDto>>(articleIds, _cache, CacheDuration.Default, cancellationToken).ConfigureAwait(false);

                // Select is lazy, so ToModel runs each time the result is enumerated, after this
                // method has returned and outside its try blocks.
                var articleModels = articlesDto?.Select(a => a.ToModel(languageCode, marketId, imageSize, _productImageService)); // for products we don't need stock info

                return articleModels ?? new List<ArticleModel>();
            }
            catch (Exception exception) when (exception.InnerException is TaskCanceledException || exception.InnerException is OperationCanceledException)
            {
                // A TaskCanceledException is also an OperationCanceledException, so callers
                // catching the latter see the cancellation directly. Throwing the inner exception
                // this way starts its stack trace here.
                throw exception.InnerException;
            }
            catch (Exception exception)
            {
                // Any other failure is logged and rethrown with its original stack.
                _logger.TrackError(exception);
                throw;
            }
        }
    }
}
