/*
 * Declares article lookups, one by id or many by ids, each scoped by language, market, store and
 * an image size string. Neither method gives the cancellation token a default.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Article
{
    public interface IArticleService
    {
        Task<ArticleModel> GetArticleAsync(string articleId, string languageCode, int marketId, int storeId, string imageSize, CancellationToken cancellationToken);
        Task<IEnumerable<ArticleModel>> GetArticlesAsync(IEnumerable<string> articleIds, string languageCode, int marketId, int storeId, string imageSize, CancellationToken cancellationToken);
    }
}
