/*
 * Loads store data from the stores API and the app content API with cached Flurl GET requests,
 * kept in the local cache for CacheDuration.Store, and maps the DTOs to StoreModel. Each method
 * logs any error and rethrows it. The app-content store also clears its cached entry once a
 * calendar day has passed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl;

namespace Brasavia.Mobile.App.Business.Common.Service.Store
{
    public class StoreService : IStoreService
    {
        private readonly IErrorLoggerService _logger;
        private readonly ILocalMachineCache _cache;
        private readonly string _storesApiBaseUrl;
        private readonly string _appContentApiBaseUrl;

        public StoreService(IErrorLoggerService logger, ILocalMachineCache cache)
        {
            _logger = logger;
            _cache = cache;
            _storesApiBaseUrl = BrasaviaApiHelper.STORES_API_BASE_URL;
            _appContentApiBaseUrl = BrasaviaApiHelper.MOBILEAPPCONTENT_API_BASE_URL;
        }

        public async Task<StoreModel> GetAppContentStoreAsync(int storeId, int marketId, string languageCode, CancellationToken cancellationToken = default)
        {
            try
            {
                var url = _appContentApiBaseUrl.AppendPathSegments("v1/Store/store", marketId, languageCode, storeId);
                var cacheKey = url.ToString();

                // A cache entry under the URL string key that was created on an earlier calendar
                // day is cleared before the cached GET below is made. Cached at 23:00 yesterday
                // and read at 08:00 today, it is cleared; cached at 07:00 today, it is kept.
                var createdDate = await _cache.GetCreatedDateAsync(cacheKey).ConfigureAwait(continueOnCapturedContext: false);
                if (createdDate.HasValue && createdDate.Value.Date != DateTime.Today)
                {
                    await _cache.ClearAsync(cacheKey).ConfigureAwait(continueOnCapturedContext: false);
                }

                var dto = await url.GetCachedJsonAsync<AppContentStoreDto>(_cache, CacheDuration.Store, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                return dto.ToModel();
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        public async Task<IEnumerable<StoreModel>> GetStoresAsync(int marketId, string languageCode, CancellationToken cancellationToken = default)
        {
            try
            {
                var stores = await _storesApiBaseUrl
                    .AppendPathSegments("v1/stores", marketId, languageCode)
                    .GetCachedJsonAsync<IEnumerable<StoreDto>>(_cache, CacheDuration.Store, cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false);

                // Closed stores are dropped and the rest sorted by name with current-culture
                // rules, ignoring case. The query is deferred, so ToModel runs when the caller
                // enumerates, outside the try.
                return stores
                    .Where(s => s.IsOpen)
                    .Select(s => s.ToModel())
                    .OrderBy(s => s.Name, StringComparer.Create(CultureInfo.CurrentCulture, true));
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }

        public async Task<StoreModel> GetStoreAsync(int storeId, string languageCode, CancellationToken cancellationToken = default)
        {
            try
            {
                // Unlike GetStoresAsync, a single store is returned whether or not it is open.
                var store = await _storesApiBaseUrl
                    .AppendPathSegments("v1/stores/store", storeId, languageCode)
                    .GetCachedJsonAsync<StoreDto>(_cache, CacheDuration.Store, cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false);

                return store.ToModel();
            }
            catch (Exception ex)
            {
                _logger.TrackError(ex);
                throw;
            }
        }
    }
}
