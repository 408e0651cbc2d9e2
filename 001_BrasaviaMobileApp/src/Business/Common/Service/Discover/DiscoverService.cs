/*
 * Reads clearance campaign pages for a market and language from the app content API, using the
 * local machine cache. The pages are either counted against a date or mapped into discover posts.
 * Both methods build the same URL from the same base. The post list is sorted newest first, then
 * always ends with two built-in posts taken from localized resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Common.Service.Localization;
using Flurl;

namespace Brasavia.Mobile.App.Business.Common.Service.Discover
{
    public class DiscoverService : IDiscoverService
    {
        /// <summary>
        /// String keys for the discover post categories. DiscoverNewKey and DiscoverTestedKey
        /// become the Ids of the two built-in posts.
        /// </summary>
        public static string DiscoverMyBrasaviaDiscountKey = "MyBrasaviaDiscount";
        public static string DiscoverReducedPriceKey = "ReducedPrice";
        public static string DiscoverNewKey = "New";
        public static string DiscoverTestedKey = "Tested";

        private readonly IErrorLoggerService _logger;
        private readonly IAnalyticsService _analyticsService;
        private readonly ILocalMachineCache _cache;
        private readonly string _appContentApiBaseUrl;


        public DiscoverService(IErrorLoggerService logger, IAnalyticsService analyticsService, ILocalMachineCache cache)
        {
            _logger = logger;
            _analyticsService = analyticsService;
            _cache = cache;
            // Taken from BrasaviaApiHelper once, at construction.
            _appContentApiBaseUrl = BrasaviaApiHelper.MOBILEAPPCONTENT_API_BASE_URL;
        }

        /// <summary>
        /// Get amount of campaign posts since a given date.
        /// </summary>
        public async Task<int> GetAmountOfCampaignsSinceDateAsync(
            int marketId,
            string languageCode,
            DateTime fromDate,
            CancellationToken cancellationToken)
        {
            // Builds the path v1/campaign/clearance/{marketId}/{languageCode} and reads it through
            // the cache with the default duration.
            var campaignClearancePages = await _appContentApiBaseUrl
                    .AppendPathSegments("v1/campaign/clearance", marketId, languageCode)
                    .GetCachedJsonAsync<IEnumerable<ClearancePageDto>>(_cache, CacheDuration.Default, cancellationToken)
                    .ConfigureAwait(false);

            if (campaignClearancePages is null)
            {
                // A null response counts as no campaigns rather than being treated as an error.
                return 0;
            }

            // A page counts only if it was created strictly after fromDate and its expiry, if any,
            // is also after fromDate. With fromDate at day 10, a page created on day 12 with no
            // expiry counts, while a page created exactly on day 10 does not.
            return campaignClearancePages.Count(x =>
                x.CreatedDate > fromDate && (x.ExpireDate ?? DateTime.MaxValue) > fromDate);
        }

        /// <summary>
        /// Get discover view clearance campaign posts, from CMS.
        /// </summary>
        public async Task<IEnumerable<DiscoverPostModel>> GetDiscoverPostsAsync(
            int marketId,
            string languageCode,
            CancellationToken cancellationToken)
        {
            // Any failure, including cancellation, is logged and then rethrown, so callers still
            // see the exception.
            try
            {
                var campaignClearancePages = await _appContentApiBaseUrl
                    .AppendPathSegments("v1/campaign/clearance", marketId, languageCode)
                    .GetCachedJsonAsync<IEnumerable<ClearancePageDto>>(_cache, CacheDuration.Default, cancellationToken)
                    .ConfigureAwait(false);

                // Sorts by CreatedDate, newest first. Each App* field falls back to its general
                // field only when it is null; an empty string is kept as it is.
                var posts = campaignClearancePages
                    .OrderByDescending(p => p.CreatedDate)
                    .Select(campaignPost => new DiscoverPostModel
                    {
                        Id = campaignPost.EpiId.ToString(),
                        Title = campaignPost.AppHeader ?? campaignPost.Header,
                        Type = campaignPost.AppName ?? campaignPost.Name,
                        ImageUrl = campaignPost.Image,
                        Text = campaignPost.AppDescription ?? campaignPost.WebDescription,
                        CreatedDate = campaignPost.CreatedDate,
                        ReadMoreUrl = campaignPost.ReadMoreUrl
                    }).ToList();

                // The two built-in posts are added after sorting, so they always come last
                // whatever their date. Their CreatedDate stays at default and ReadMoreUrl stays
                // null.
                posts.Add(new DiscoverPostModel
                {
                    Id = DiscoverNewKey,
                    Title = AppResources.DiscoverView_New_Title,
                    Type = AppResources.DiscoverView_New_Type,
                    ImageUrl = "resource://Brasavia.Mobile.App.Assets.Appcontent.Discover.Appcontent__Discover--New-products.jpg",
                    Text = AppResources.DiscoverView_New_Description
                });
                posts.Add(new DiscoverPostModel
                {
                    Id = DiscoverTestedKey,
                    Title = AppResources.DiscoverView_Tested_Title,
                    Type = AppResources.DiscoverView_Tested_Type,
                    ImageUrl = "resource://Brasavia.Mobile.App.Assets.Appcontent.Discover.Appcontent__Discover--Tested-products.jpg",
                    Text = AppResources.DiscoverView_Tested_Description
                });

                return posts;
            }
            catch (Exception e)
            {
                _logger.TrackError(e);
                // A bare throw keeps the original stack trace.
                throw;
            }
        }
    }
}
