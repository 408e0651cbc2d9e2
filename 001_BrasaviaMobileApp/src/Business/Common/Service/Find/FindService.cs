/*
 * Runs a product search against a remote API and turns the reply into the app's search model,
 * including filter groups that keep the user's current selections. GetSearchResultAsync reads the
 * caller's filter groups, turns the enabled ones into query parameters, and fetches the typed
 * reply through the local machine cache. It then maps documents, categories, suggestions and
 * facets. ToFilterGroups rebuilds the "Categories" and "Others" groups from the facets, and
 * IsSelected copies each value's IsEnabled flag across from the incoming groups. A cancelled
 * request yields null rather than an exception, so callers must handle a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Service.Image;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json.Linq;
using static Brasavia.Mobile.App.Business.Common.Constants.CacheDuration;
using static Brasavia.Mobile.App.Business.Common.Helpers.BrasaviaApiHelper;

namespace Brasavia.Mobile.App.Business.Common.Service.Find
{
    public class FindService : IFindService
    {
        /// <summary>
        /// Group Ids shared by request building and ToFilterGroups; a caller's groups must use
        /// these exact Ids or their selections are ignored.
        /// </summary>
        public const string CategoriesFilterGroupId = "Categories";
        public const string OthersFilterGroupId = "Others";
        
        private readonly IErrorLoggerService _logger;
        private readonly IAnalyticsService _analyticsService;
        private readonly ILocalMachineCache _cache;
        private readonly IProductImageService _productImageService;
        /// <summary>
        /// Root URL that every request path is appended to, taken from the BrasaviaApiHelper
        /// constant.
        /// </summary>
        private readonly string _findApiBaseUrl;
        
        public FindService(
            IErrorLoggerService logger,
            IAnalyticsService analyticsService,
            ILocalMachineCache cache,
            IProductImageService productImageService)
        {
            _logger = logger;
            _analyticsService = analyticsService;
            _cache = cache;
            _productImageService = productImageService;
            _findApiBaseUrl = FIND_API_BASE_URL;
        }

        /// <summary>
        /// Returns null on cancellation, logs and rethrows any other failure, and otherwise returns
        /// a model whose FilterGroups mirror the returned facets.
        /// </summary>
        public async Task<SearchResultModel> GetSearchResultAsync(SearchFilter filter, CancellationToken cancellationToken = default)
        {
            try
            {
                // A null FilterGroups collection becomes an empty list, so the lookups below
                // simply find nothing and fall back to false or null.
                var filterGroups = filter.FilterGroups?.ToList() ?? new List<SearchFilterGroup>();
                var others = filterGroups.FirstOrDefault(g => g.Id == OthersFilterGroupId)?.Values?.ToList() ?? new List<SearchFilterValue>();
                // The path is typeahead/store/language/query, with a null query sent as an empty
                // segment. NullValueHandling.Remove drops null parameters, so cats disappears when
                // no category is enabled and clearanceIds disappears when null; ids [3, 7] are
                // sent as "3,7".
                var request =
                    $"{_findApiBaseUrl}"
                        .AppendPathSegments("v3/app/typeahead", filter.StoreId, filter.LanguageCode, filter.Query ?? string.Empty)
                        .SetQueryParams(new
                        {
                            cats = GetEnabledFilterValues(filterGroups, CategoriesFilterGroupId),
                            isNew = others.FirstOrDefault(g => g.Id == "IsNew")?.IsEnabled ?? false,
                            isTested = others.FirstOrDefault(g => g.Id == "IsTested")?.IsEnabled ?? false,
                            isReducedPrice = others.FirstOrDefault(g => g.Id == "IsReducedPrice")?.IsEnabled ?? false,
                            isMyBrasaviaDiscount = others.FirstOrDefault(g => g.Id == "IsMyBrasaviaDiscount")?.IsEnabled ?? false,
                            skip = filter.From,
                            take = filter.Take,
                            sortby = filter.SortBy,
                            sortdir = filter.SortDir,
                            isInStock = filter.IsInStock,
                            clearanceIds = filter.ClearanceIds != null ?
                                string.Join(",", filter.ClearanceIds) : null
                        }, NullValueHandling.Remove);
                // The call is given the cache and the Default duration from CacheDuration.
                var result = await request.GetCachedJsonAsync<SearchResultDto<SearchableItemResultDto>>(_cache, Default, cancellationToken).ConfigureAwait(false);

                // A cancellation that arrives after the response returns null here, which matches
                // the FlurlHttpException branch below.
                if (cancellationToken.IsCancellationRequested) 
                    return null;
                
                // Missing categories, suggestions or facets become empty collections, so only
                // Documents has to be present in the reply.
                return new SearchResultModel
                {
                    TotalNumberOfHits = result.TotalNumberOfHits,
                    Products = result.Documents.Select(p => p.ToModel(_productImageService, filter.StoreId, filter.LanguageCode)).ToList(),
                    Categories = result.Categories?.Select(c => c.ToModel()).ToList() ?? new List<SearchCategoryModel>(),
                    Suggestions = result.Suggestions?.ToList() ?? Enumerable.Empty<string>(),
                    FilterGroups = ToFilterGroups(filterGroups, result.Facets?.ToList() ?? new List<AppSearchFacet<SearchableItemResultDto>>())
                };
            }
            catch (FlurlHttpException exception)
            {
                // A cancelled HTTP call is not treated as an error: it is neither logged nor
                // rethrown.
                if (exception.IsCancelled())
                    return null;

                // Other HTTP failures are logged and then rethrown with their original stack
                // trace.
                _logger.TrackError(exception);
                throw;
            }
            catch (Exception exception)
            {
                _logger.TrackError(exception);
                throw;
            }
        }

        /// <summary>
        /// Joins the Ids of enabled values in one group, so enabled ids "12" and "40" give "12,40".
        /// It returns null when the group is absent or has no enabled values, which causes the
        /// parameter to be removed from the query.
        /// </summary>
        private static string GetEnabledFilterValues(IEnumerable<SearchFilterGroup> filterGroups, string groupId)
        {
            var enabledValues = filterGroups?.FirstOrDefault(g => g.Id == groupId)?.Values.Where(v => v.IsEnabled).Select(v => v.Id).ToList();
            if (enabledValues == null || !enabledValues.Any()) return null;
            return string.Join(",", enabledValues);
        }

        /// <summary>
        /// Only the "categories" and "others" facets are read. A group is added only when its facet
        /// exists, so the result can hold zero, one or two groups.
        /// </summary>
        private static IEnumerable<SearchFilterGroup> ToFilterGroups(List<SearchFilterGroup> filterGroups, List<AppSearchFacet<SearchableItemResultDto>> facets)
        {
            var groups = new List<SearchFilterGroup>();
            
            var categories = facets.FirstOrDefault(f => f.Name == "categories");
            
            if (categories != null)
            {
                groups.Add(new SearchFilterGroup
                {
                    Id = CategoriesFilterGroupId,
                    Values = categories.Buckets
                        .Select(b =>
                        {
                            // Bucket metadata becomes a CategoryBucketMeta only when it is a
                            // JObject; otherwise meta is null and the value's Id is null.
                            var meta = (b.Meta as JObject)?.ToObject<CategoryBucketMeta>();
                            return new SearchFilterValue
                            {
                                Id = meta?.CategoryId.ToString(),
                                Name = b.Name,
                                Hits = b.TotalNumberOfHits,
                                IsEnabled = IsSelected(filterGroups, CategoriesFilterGroupId, meta?.CategoryId.ToString())
                            };
                        })
                        .OrderBy(b => b.Name)
                        .ToList()
                });
            }

            // The Others group always contains the same three values. Their Ids match the query
            // parameter names used in GetSearchResultAsync, and their hit counts are looked up by
            // bucket name.
            var others = facets.FirstOrDefault(f => f.Name == "others");

            if (others != null)
            {
                groups.Add(new SearchFilterGroup
                {
                    Id = OthersFilterGroupId,
                    Values = new[]
                    {
                        new SearchFilterValue
                        {
                            // A missing bucket gives 0 hits, so the value is still shown.
                            Id = "IsNew",
                            Name = AppResources.FilterGroupOther_News,
                            Hits = others.Buckets?.FirstOrDefault(b => b.Name == "New")?.TotalNumberOfHits ?? default,
                            IsEnabled = IsSelected(filterGroups, OthersFilterGroupId, "IsNew")
                        },
                        new SearchFilterValue
                        {
                            Id = "IsTested",
                            Name = AppResources.FilterGroupOther_Tested,
                            Hits = others.Buckets?.FirstOrDefault(b => b.Name == "Tested")?.TotalNumberOfHits ?? default,
                            IsEnabled = IsSelected(filterGroups, OthersFilterGroupId, "IsTested")
                        },
                        new SearchFilterValue
                        {
                            Id = "IsReducedPrice",
                            Name = AppResources.FilterGroupOther_ReducedPrice,
                            Hits = others.Buckets?.FirstOrDefault(b => b.Name == "ReducedPrice")?.TotalNumberOfHits ?? default,
                            IsEnabled = IsSelected(filterGroups, OthersFilterGroupId, "IsReducedPrice")
                        }
                    }
                });
            }

            return groups;
        }

        /// <summary>
        /// Returns false when the group or the value is not present, so values that are new in the
        /// reply start out disabled.
        /// </summary>
        private static bool IsSelected(IEnumerable<SearchFilterGroup> filterGroups, string groupId, string id)
        {
            return filterGroups?.FirstOrDefault(g => g.Id == groupId)?.Values?.FirstOrDefault(v => v.Id == id)?.IsEnabled ?? default;
        }
    }
}
