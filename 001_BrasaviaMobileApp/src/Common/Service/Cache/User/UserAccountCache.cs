/*
 * Wraps Akavache's UserAccount blob cache for items marked IUserAccountCacheItem. A read creates
 * and stores a default value when the key is missing, and a write replaces the stored value
 * without an expiration.
 */
using System;
using System.Threading.Tasks;
using Akavache;
using System.Reactive.Threading.Tasks;

namespace Brasavia.Mobile.App.Common.Service.Cache.User
{
    public class UserAccountCache : IUserAccountCache
    {
        private static IBlobCache Cache => BlobCache.UserAccount;

        public async Task<T> GetAsync<T>(string key, Func<T> nullValue)
            where T : IUserAccountCacheItem
        {
            // GetOrCreateObject calls nullValue only when the key is absent and stores what it
            // returns, so later reads see that same object.
            return await Cache.GetOrCreateObject(key, nullValue)
                .ToTask()
                .ConfigureAwait(false);
        }

        public async Task SetAsync<T>(string key, T value)
            where T : IUserAccountCacheItem
        {
            await ClearAsync(key).ConfigureAwait(false);
            await Cache.InsertObject(key,value).ToTask().ConfigureAwait(false);
        }

        public async Task ClearAsync(string key)
        {
            await Cache.Invalidate(key).ToTask().ConfigureAwait(false);
        }

        public async Task ClearAllAsync()
        {
            await Cache.InvalidateAll().ToTask().ConfigureAwait(false);
        }
    }
}
