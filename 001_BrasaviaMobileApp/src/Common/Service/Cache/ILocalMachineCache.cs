/*
 * Key-based object cache with expiration set on each insert, a creation-date lookup, and clearing
 * of one key or of everything.
 */
using System;
using System.Threading.Tasks;
using Akavache;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Common.Service.Cache
{
    public interface ILocalMachineCache
    {
        Task<T> GetObjectAsync<T>(string key);
        /// <summary>
        /// Returns a nullable date, so a lookup can yield no date at all.
        /// </summary>
        Task<DateTimeOffset?> GetCreatedDateAsync(string key);
        Task InsertObjectAsync<T>(string key, T value, TimeSpan expiration);
        Task ClearAsync(string key);
        Task ClearAsync();
    }
}
