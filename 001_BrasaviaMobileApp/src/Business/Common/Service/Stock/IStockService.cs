/*
 * Declares asynchronous stock lookups for one store, either by numeric product ids or by string
 * article ids, each returning a sequence of per-item stock models.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Stock
{
    public interface IStockService
    {
        /// <summary>
        /// Unlike the article lookup, this takes a cancellation token with no default, so callers
        /// must pass one.
        /// </summary>
        public Task<IEnumerable<ProductStockModel>> GetProductsStockInfoAsync(        
            int storeId,
            IEnumerable<int> productIds,
            CancellationToken cancellationToken
        );

        Task<IEnumerable<ArticleStockModel>> GetArticlesStockInfoAsync(
            int storeId,
            IEnumerable<string> articleIds,
            bool getArea = false,
            CancellationToken cancellationToken = default);
    }
}
