/*
 * Records a search in the user's cached recent-search list: reads the list, removes any earlier
 * match on both text and type, appends the new entry last and writes the list back.
 */
using Brasavia.Mobile.App.Common.Service.Cache.User;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Features.Search.Model
{
    public static class RecentSearchHelper
    {
        public static async Task AddSearchToRecentSearchAsync(IUserAccountCache userAccountCache, string searchString, RecentSearchType searchType)
        {
            // Null or empty text is ignored, so the cache is neither read nor written.
            if (string.IsNullOrEmpty(searchString))
            {
                return;
            }

            var recentSearch = await userAccountCache.GetAsync(RecentSearchesCacheItem.CacheKey, RecentSearchesCacheItem.Create).ConfigureAwait(false);
            var recentSearches = recentSearch.RecentSearches ?? new List<RecentSearchModel>();

            RecentSearchModel newValue = new RecentSearchModel { Value = searchString, SearchType = searchType };
            // Repeating a search moves it to the end rather than adding a duplicate.
            recentSearches.RemoveAll(x => x.Value == newValue.Value && x.SearchType == newValue.SearchType);
            recentSearches.Add(newValue);

            var recentSearchCacheItem = new RecentSearchesCacheItem { RecentSearches = recentSearches };
            await userAccountCache.SetAsync(RecentSearchesCacheItem.CacheKey, recentSearchCacheItem).ConfigureAwait(false);
        }
    }
}
