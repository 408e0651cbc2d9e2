/*
 * Fetches per-market, per-language app content and limitation rules from the mobile app content
 * API, backed by the local cache. GetAppContentDataAsync always calls the network, then keeps
 * whichever of the fetched and cached content has the later StartDate. GetAppLimitationAsync goes
 * through the cached GET extension, strips the query string from the given url, and looks that
 * identifier up among the returned limitations. Errors differ by method: content loading logs and
 * returns null, while limitation loading logs and rethrows.
 */
using Brasavia.Mobile.App.Business.Common.Constants;
using Brasavia.Mobile.App.Business.Common.Extensions;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl;
using Flurl.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.AppContent
{
    public class AppContentService : IAppContentService
    {
        private readonly IErrorLoggerService _logger;
        private readonly ILocalMachineCache _cache;
        private readonly string _appContentApiBaseUrl;
        /// <summary>
        /// ShouldFailOnException returns true only for identifiers listed here, matched exactly and
        /// case-sensitively by List.Contains.
        /// </summary>
        private readonly List<string> _safeIdentifiers = new List<string> { "checkout" };

        public AppContentService(IErrorLoggerService logger, ILocalMachineCache cache)
        {
            _logger = logger;
            _cache = cache;
            _appContentApiBaseUrl = BrasaviaApiHelper.MOBILEAPPCONTENT_API_BASE_URL;
        }

        public async Task<AppContentModel> GetAppContentDataAsync(int marketId, string languageId, CancellationToken cancellationToken = default)
        {
            try
            {
                // A zero market or a null or empty language returns null at once, with no request
                // and nothing logged.
                if (marketId == 0 || string.IsNullOrEmpty(languageId))
                    return null;

                // A 404 response is let through rather than raising a Flurl exception.
                var appContentData = await _appContentApiBaseUrl
                    .AppendPathSegments("v1/Content/usercontent", marketId, languageId)
                    .AllowHttpStatus(HttpStatusCode.NotFound)
                    .GetJsonAsync<AppContentDto>(cancellationToken).ConfigureAwait(false);

                if (appContentData == null)
                    return null;

                var cacheKey = GetCacheKey(marketId, languageId);
                var cachedAppContent = await _cache.GetObjectAsync<AppContentDto>(cacheKey).ConfigureAwait(false);

                // Comparing in UTC keeps DateTime kinds from skewing the result. For example, if
                // the fetched StartDate is one day after the cached one, the cache is overwritten
                // and the fetched content returned. If the dates are equal or the fetched one is
                // earlier, the cached copy is returned.
                if (cachedAppContent == null || appContentData.StartDate.ToUniversalTime() > cachedAppContent.StartDate.ToUniversalTime())
                {
                    // Stored for 365 days, so an older cached copy can outlive later server
                    // changes that carry an earlier StartDate.
                    await _cache.InsertObjectAsync(cacheKey, appContentData, TimeSpan.FromDays(365)).ConfigureAwait(false);
                    return appContentData.ToModel();
                }

                return cachedAppContent.ToModel();
            }
            catch (Exception ex)
            {
                // Every failure, cancellation included, is logged and turned into null; callers
                // never see an exception from this method.
                _logger.TrackError(ex);
                return null;
            }
        }

        /// <summary>
        /// For example, market 3 and language "sv" give "AppContentCache_3_sv". It is public and
        /// static, so the key can be built without an instance.
        /// </summary>
        public static string GetCacheKey(int marketId, string languageId)
        {
            return $"AppContentCache_{marketId}_{languageId}";
        }

        public async Task<AppLimitationModel> GetAppLimitationAsync(string url, int marketId, string languageId, CancellationToken cancellationToken)
        {
            try
            {
                if (marketId == 0 || string.IsNullOrEmpty(languageId))
                    return null;

                // The url is not part of the request, so one response per market and language
                // serves every identifier lookup for the SemiShort cache duration.
                var appLimitationsDto = await _appContentApiBaseUrl
                    .AppendPathSegments("v1/content/limitations", marketId, languageId)
                    .GetCachedJsonAsync<AppLimitationsDto>(_cache, CacheDuration.SemiShort, cancellationToken).ConfigureAwait(false);

                if (appLimitationsDto == null)
                    return null;

                // For example, "checkout?step=2" becomes "checkout"; a url without '?' is used
                // unchanged.
                var identifier = ExtractIdentifierFromUrl(url);

                // FindAppLimitationByIdentifier yields null when Limitations is null or nothing
                // matches, and this method then returns null.
                var appLimitationDto = appLimitationsDto.Limitations
                    .FindAppLimitationByIdentifier(identifier);

                return appLimitationDto?.ToModel();
            }
            catch (Exception ex)
            {
                // Unlike GetAppContentDataAsync, the exception is logged and then rethrown with
                // its original stack.
                _logger.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// A null url yields a null identifier, which is not in the list, so the result is false.
        /// </summary>
        public bool ShouldFailOnException(string url)
        {
            var identifer = ExtractIdentifierFromUrl(url);
            return _safeIdentifiers.Contains(identifer);
        }

        private string ExtractIdentifierFromUrl(string url)
        {
            if (url != null && url.Contains("?"))
            {
                var urlItems = url.Split('?');
                return urlItems?.FirstOrDefault();
            }
            else
            {
                return url;
            }
        }
    }
}
