using System;
using System.Threading.Tasks;
using Akavache;
using System.Reactive.Threading.Tasks;

namespace Brasavia.Mobile.App.Common.Service.Cache
{
    /// <summary>
    /// Represents a cache for resolving data stored on the device.
    /// </summary>
    public class LocalMachineCache : ILocalMachineCache
    {
        /// <summary>
        /// The cache.
        /// </summary>
        private static IBlobCache Cache => BlobCache.LocalMachine;

        /// <summary>
        /// Initializes a new instance of the <see cref='LocalMachineCache'/> class.
        /// </summary>
        public LocalMachineCache()
        {
            // Forcing date time kind to local to offset the default behaviour of DateTimeOffset always converted to UTC
            Cache.ForcedDateTimeKind = DateTimeKind.Local;
        }

        /// <inheritdoc />
        public async Task<T> GetObjectAsync<T>(string key)
        {
            // Any read failure, including a key that is not present, is turned into the type's
            // default. Callers therefore cannot tell a missing entry from a stored default value.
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
        public async Task<DateTimeOffset?> GetCreatedDateAsync(string key)
        {
            // A failed lookup gives null instead of an exception.
            try
            {
                return await Cache.GetCreatedAt(key).ToTask().ConfigureAwait(false);
            }
            catch (Exception)
            {
                return default(DateTimeOffset?);
            }
        }

        /// <inheritdoc />
        public async Task InsertObjectAsync<T>(string key, T value, TimeSpan expiration)
        {
            // Unlike the reads, write failures are not caught and reach the caller.
            await Cache.InsertObject(key, value, expiration).ToTask().ConfigureAwait(false);
        }

        public async Task ClearAsync(string key)
        {
            // Removes only this key. Other entries in the device cache are kept.
            await Cache.Invalidate(key).ToTask().ConfigureAwait(false);
        }

        /// <summary>
        /// Invalidates all values
        /// </summary>
        public async Task ClearAsync()
        {
            // Clears every entry in the shared device cache, not just the entries this class
            // wrote.
            await Cache.InvalidateAll().ToTask().ConfigureAwait(false);
        }
    }
}
