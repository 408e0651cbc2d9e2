/*
 * Static helpers for product search. A single-product lookup and a general search both use an
 * IFindService, taken from the SimpleIoc default container when the caller passes none. The
 * general search first rewrites the caller's SearchFilter from a discover post id. ShowOtherFilter
 * mirrors that rewrite for the UI. The last helper builds a document URL for the current language.
 */
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Business.Common.Service.Product;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Discover;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.Generic;
using System.Threading;
using System;
using Brasavia.Mobile.App.Business.Common.Helpers;

namespace Brasavia.Mobile.App.Features.Product.Helper
{
    public static class ProductHelper
    {
        /// <summary>
        /// Requests only the first hit (From 0, Take 1) and returns it, or null when the result,
        /// its product list, or that list is empty.
        /// </summary>
        public static async Task<ProductModel> SearchForOneProductAsync(string query, int storeId, string language, CancellationToken cancellationToken, IFindService findService = null)
        {
            if (findService == null)
            {
                findService = SimpleIoc.Default.GetInstance<IFindService>();
            }

            // ConfigureAwait(false) lets the continuation run off the caller's context, so callers
            // must return to the UI thread themselves before touching UI.
            var result = await findService.GetSearchResultAsync(new SearchFilter()
            {
                StoreId = storeId,
                LanguageCode = language,
                Query = query,
                From = 0,
                Take = 1
            }, cancellationToken).ConfigureAwait(false);

            if (result?.Products?.Any() == true)
            {
                return result.Products.First();
            }

            return null;
        }

        /// <summary>
        /// The caller's filter is changed in place before the search. Reusing one filter object
        /// across calls with post ids keeps adding groups each time.
        /// </summary>
        public static Task<SearchResultModel> GetSearchResultAsync(SearchFilter filter, string discoverPostId, CancellationToken cancellationToken, IFindService findService = null)
        {
            if (findService == null)
            {
                findService = SimpleIoc.Default.GetInstance<IFindService>();
            }


            AddDiscoverIdSearchParameters(filter, discoverPostId);

            return findService.GetSearchResultAsync(filter, cancellationToken);
        }

        public static void AddDiscoverIdSearchParameters(SearchFilter filter, string discoverPostId)
        {
            if (string.IsNullOrEmpty(discoverPostId))
            {
                return;
            }

            // FilterGroups is copied into a list so groups can be added; it must not be null. The
            // list is written back at the end.
            var filterGroups = filter.FilterGroups.ToList();
            // The discount key merges into an existing "Others" group, keeping flags already set
            // there. The next three keys always add a new "Others" group.
            if (discoverPostId == DiscoverService.DiscoverMyBrasaviaDiscountKey)
            {
                var filterValues = new[]
                {
                    new SearchFilterValue() { Id = "IsMyBrasaviaDiscount", IsEnabled = true }
                };

                var existingFilterGroup = filterGroups.FirstOrDefault(x => x.Id == "Others");
                if (existingFilterGroup == null)
                {
                    filterGroups.Add(new SearchFilterGroup() { Id = "Others", Values = filterValues });
                }
                else
                {
                    // Updates the existing group object directly, so this change holds even before
                    // the list is assigned back.
                    existingFilterGroup.Values = existingFilterGroup.Values.Concat(filterValues);
                }
            }
            else if (discoverPostId == DiscoverService.DiscoverReducedPriceKey)
            {
                filterGroups.Add(new SearchFilterGroup() { Id = "Others", Values = new[] { new SearchFilterValue() { Id = "IsReducedPrice", IsEnabled = true } } });
            }
            else if (discoverPostId == DiscoverService.DiscoverNewKey)
            {
                filterGroups.Add(new SearchFilterGroup() { Id = "Others", Values = new[] { new SearchFilterValue() { Id = "IsNew", IsEnabled = true } } });
            }
            else if (discoverPostId == DiscoverService.DiscoverTestedKey)
            {
                filterGroups.Add(new SearchFilterGroup() { Id = "Others", Values = new[] { new SearchFilterValue() { Id = "IsTested", IsEnabled = true } } });
            }
            else
            {
                // Any other non-empty id is treated as a clearance id and replaces whatever
                // ClearanceIds held.
                filter.ClearanceIds = new List<string>() { discoverPostId };
            }

            filter.FilterGroups = filterGroups;
        }

        /// <summary>
        /// Returns false exactly for the four keys that AddDiscoverIdSearchParameters turns into
        /// "Others" flags. It returns true for null, empty or clearance ids.
        /// </summary>
        public static bool ShowOtherFilter(string discoverPostId)
        {
            if (string.IsNullOrEmpty(discoverPostId))
            {
                return true;
            }

            if (discoverPostId == DiscoverService.DiscoverMyBrasaviaDiscountKey)
            {
                return false;
            }
            else if (discoverPostId == DiscoverService.DiscoverReducedPriceKey)
            {
                return false;
            }
            else if (discoverPostId == DiscoverService.DiscoverNewKey)
            {
                return false;
            }
            else if (discoverPostId == DiscoverService.DiscoverTestedKey)
            {
                return false;
            }

            return true;
        }

        public static string GetApiDocumentUrl(string canonicalName)
        {
            // The language is read from settings at each call; with code "en" and name "x" the
            // path ends in "/v2/documents/file/en/x".
            return $"{BrasaviaApiHelper.DOCS_API_BASE_URL}/v2/documents/file/{ViewModelLocator.Settings.SelectedLanguageCode}/{canonicalName}";
        }
    }
}
