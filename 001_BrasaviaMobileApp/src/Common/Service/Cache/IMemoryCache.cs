/*
 * Key-based object cache with expiration set on each insert, clearing one key or all keys; unlike
 * ILocalMachineCache, it has no creation-date lookup.
 */
using System;
using System.Threading.Tasks;
using Akavache;

namespace Brasavia.Mobile.App.Common.Service.Cache
{
    public interface IMemoryCache
    {
        Task<T> GetObjectAsync<T>(string key);
        Task InsertObjectAsync<T>(string key, T value, TimeSpan expiration);
        Task ClearAsync(string key);
        Task ClearAsync();
    }
}
