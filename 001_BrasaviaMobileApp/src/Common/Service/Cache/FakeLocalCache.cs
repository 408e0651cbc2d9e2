/*
 * Implements ILocalMachineCache without storing anything: every write, remove and clear completes
 * at once, and every read reports a miss.
 */
using System;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Common.Service.Cache
{
    public class FakeLocalCache : ILocalMachineCache
    {
        public Task<T> GetObjectAsync<T>(string key)
        {
            // A miss is default(T), which is null for reference types and zero-like for value
            // types, so a caller cannot tell it apart from a stored default value.
            return Task.FromResult(default(T));
        }

        public Task<DateTimeOffset?> GetCreatedDateAsync(string key)
        {
            return Task.FromResult((DateTimeOffset?)null);
        }

        public Task InsertObjectAsync<T>(string key, T value, TimeSpan expiration)
        {
            return Task.CompletedTask;
        }

        public Task RemoveObjectAsync(string key)
        {
            return Task.CompletedTask;
        }

        public Task AddOrUpdateObjectAsync<T>(string key, T value, TimeSpan expiration)
        {
            return Task.CompletedTask;
        }

        public Task ClearAsync()
        {
            return Task.CompletedTask;
        }

        public Task ClearAsync(string key)
        {
            return Task.CompletedTask;
        }
    }
}
