using System;
using System.Threading.Tasks;
using Akavache;
using System.Reactive.Threading.Tasks;

namespace Brasavia.Mobile.App.Common.Service.Cache
{
    /// <summary>
    /// Represents an in-memory cache for resolving data, the cache won't survive app restarts and will be empty
    /// when the app runs the next time.
    /// </summary>
    public class MemoryCache : IMemoryCache
    {
        /// <summary>
        /// The cache.
        /// </summary>
        private static IBlobCache Cache => BlobCache.InMemory;

        /// <inheritdoc />
        public async Task<T> GetObjectAsync<T>(string key)
        {
            // A missing or expired key gives the type's default instead of an exception.
            try
            {
                return await Cache.GetObject<T>(key).ToTask().ConfigureAwait(false);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <inheritdoc />
        public async Task InsertObjectAsync<T>(string key, T value, TimeSpan expiration)
        {
            // Entries last only as long as the process, even when the expiration is longer.
            await Cache.InsertObject(key, value,expiration).ToTask().ConfigureAwait(false);                
        }

        public async Task ClearAsync(string key)
        {
            await Cache.Invalidate(key).ToTask().ConfigureAwait(false);
        }

        /// <summary>
        /// Invalidates all values
        /// </summary>
        public async Task ClearAsync()
        {
            // Clears all in-memory entries, including those written by other users of
            // BlobCache.InMemory.
            await Cache.InvalidateAll().ToTask().ConfigureAwait(false);
        }
    }
}
