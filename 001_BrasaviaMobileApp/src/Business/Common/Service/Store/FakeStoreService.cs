/*
 * Stands in for the store service using fixed in-memory data and no network. The store list is
 * always the same three stores in market 1, whatever the arguments, and a single-store lookup
 * always returns the first of them.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Store
{
    public class FakeStoreService : IStoreService
    {
        /// <summary>
        /// App content is not available here: any call throws NotSupportedException, so code
        /// running against this fake must not request it.
        /// </summary>
        public Task<StoreModel> GetAppContentStoreAsync(int storeId, int marketId, string languageCode, CancellationToken cancellationToken = default)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// market and languageCode are ignored. Each call wraps a newly built list, so a caller's
        /// changes do not carry into the next call.
        /// </summary>
        public Task<IEnumerable<StoreModel>> GetStoresAsync(int market, string languageCode, CancellationToken cancellationToken = default)
        {
            return Task.FromResult<IEnumerable<StoreModel>>(new List<StoreModel>
            {
                new StoreModel
                {
                    Id = 121,
                    MarketId = 1,
                    Name = "Helsingborg",
                    GpsLocation = (56.0788008, 12.7347189),
                    Address = "Exempelgatan 1",
                },
                new StoreModel
                {
                    Id = 146,
                    MarketId = 1,
                    Name = "Lund",
                    GpsLocation = (55.688505, 13.218342),
                    Address = "Provgatan 2",
                },
                new StoreModel
                {
                    Id = 118,
                    MarketId = 1,
                    Name = "Malmö",
                    GpsLocation = (55.548615, 12.994924),
                    Address = "Testvägen 3",
                }
            });
        }

        /// <summary>
        /// storeId is ignored: every id yields store 121, Helsingborg, the same data as the first
        /// entry of GetStoresAsync.
        /// </summary>
        public Task<StoreModel> GetStoreAsync(int storeId, string languageCode, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(new StoreModel
            {
                Id = 121,
                MarketId = 1,
                Name = "Helsingborg",
                GpsLocation = (56.0788008, 12.7347189),
                Address = "Exempelgatan 1",
            });
        }
    }
}
