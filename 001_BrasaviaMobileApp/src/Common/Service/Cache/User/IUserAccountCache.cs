/*
 * Typed cache restricted to IUserAccountCacheItem values; GetAsync also takes a nullValue factory
 * of the same type, and the cache can clear one key or all of them.
 */
using System;
using System.Threading.Tasks;
using Akavache;

namespace Brasavia.Mobile.App.Common.Service.Cache.User
{
    public interface IUserAccountCache
    {
        Task<T> GetAsync<T>(
            string key,
            Func<T> nullValue
        ) where T : IUserAccountCacheItem;

        Task SetAsync<T>(string key, T value)
            where T : IUserAccountCacheItem;

        Task ClearAsync(string key);
        
        Task ClearAllAsync();
    }
}
