/*
 * Holds recent search entries in the user account cache under the key "RecentSearches". Create
 * gives an empty list, so it can serve as the factory for UserAccountCache.GetAsync.
 */
using System.Collections.Generic;
using Brasavia.Mobile.App.Features.Search.Model;

namespace Brasavia.Mobile.App.Common.Service.Cache.User
{
    public class RecentSearchesCacheItem : IUserAccountCacheItem
    {
        public static string CacheKey = "RecentSearches";

        public List<RecentSearchModel> RecentSearches { get; set; }

        public static RecentSearchesCacheItem Create() => new RecentSearchesCacheItem { RecentSearches = new List<RecentSearchModel>() };
    }
}
