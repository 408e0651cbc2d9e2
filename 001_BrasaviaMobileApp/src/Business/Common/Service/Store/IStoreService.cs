/*
 * Declares asynchronous store lookups: one store for app content by store, market and language;
 * every store of a market; or one store by id and language.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;

namespace Brasavia.Mobile.App.Business.Common.Service.Store
{
    public interface IStoreService
    {
        Task<StoreModel> GetAppContentStoreAsync(
            int storeId,
            int marketId, 
            string languageCode,
            CancellationToken cancellationToken = default
        );

        Task<IEnumerable<StoreModel>> GetStoresAsync(
            int marketId,
            string languageCode, 
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes no market id, unlike the other two lookups, so only the store id and language pick
        /// the result.
        /// </summary>
        Task<StoreModel> GetStoreAsync(
            int storeId, 
            string languageCode, 
            CancellationToken cancellationToken = default);
    }
}
