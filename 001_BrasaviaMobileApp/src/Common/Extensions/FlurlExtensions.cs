/*
 * Wraps Flurl GET and POST JSON calls with a local cache. The key is the request URL, plus the
 * serialized body for POST. A cached object is returned without a network call; otherwise the
 * response is fetched, stored with the given expiration and returned. The Url overloads wrap the
 * url in a FlurlRequest and delegate to the request overloads. The DebugPrint overloads log the
 * URL, optionally with the serialized body, through the shared logger and hand the request back
 * for chaining.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class FlurlExtensions
    {
        public static Task<TResponse> GetCachedJsonAsync<TResponse>(this Url url, ILocalMachineCache cache,
            TimeSpan expiration, CancellationToken cancellationToken) where TResponse : class
        {
            return new FlurlRequest(url).GetCachedJsonAsync<TResponse>(cache, expiration, cancellationToken);
        }

        public static async Task<TResponse> GetCachedJsonAsync<TResponse>(this IFlurlRequest request,
            ILocalMachineCache cache, TimeSpan expiration, CancellationToken cancellationToken) where TResponse : class
        {
            // The full URL including its query string is the key, so requests that differ only in
            // query parameters are cached separately.
            var key = request.Url.ToString();
            var cached = await cache.GetObjectAsync<TResponse>(key).ConfigureAwait(false);

            // Spare-part results count as stale one day after their creation date, whatever
            // expiration they were stored with; for example, one stored 25 hours ago is fetched
            // again.
            if (cached?.GetType() == typeof(SparepartResultDto)
                && (await cache.GetCreatedDateAsync(key).ConfigureAwait(false) < DateTime.Now.AddDays(-1)))

                cached = null;

            // Any non-null cached object is returned as is, with no network call.
            if (cached != null)
                return cached;

            var sw = System.Diagnostics.Stopwatch.StartNew();

            var response = await request.GetJsonAsync<TResponse>(cancellationToken).ConfigureAwait(false);

            sw.Stop();


            // The store happens only after a successful fetch, since a failing request throws
            // before the cache is touched.
            await cache.InsertObjectAsync(key, response, expiration).ConfigureAwait(false);
            return response;
        }

        public static Task<TResponse> PostCachedJsonAsync<TResponse>(this Url url, object data,
            ILocalMachineCache cache, TimeSpan expiration, CancellationToken cancellationToken)
            where TResponse : class
        {
            return new FlurlRequest(url).PostCachedJsonAsync<TResponse>(data, cache, expiration, cancellationToken);
        }

        public static async Task<TResponse> PostCachedJsonAsync<TResponse>(this IFlurlRequest request, object data,
            ILocalMachineCache cache, TimeSpan expiration, CancellationToken cancellationToken)
            where TResponse : class
        {
            // The serialized body is part of the key, so the same URL with different payloads
            // caches separately.
            var key = request.Url + JsonConvert.SerializeObject(data, Formatting.None, JsonKeySettings);
            var cached = await cache.GetObjectAsync<TResponse>(key).ConfigureAwait(false);
            if (cached != null)
                return cached;

            var sw = System.Diagnostics.Stopwatch.StartNew();

            var response = await request.PostJsonAsync(data, cancellationToken).ReceiveJson<TResponse>()
                .ConfigureAwait(false);

            sw.Stop();


            await cache.InsertObjectAsync(key, response, expiration).ConfigureAwait(false);
            return response;
        }

        /// <summary>
        /// Shared by cache keys and debug output, this setting makes cyclic object graphs serialize
        /// without throwing on reference loops.
        /// </summary>
        private static readonly JsonSerializerSettings JsonKeySettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static IFlurlRequest DebugPrint(this IFlurlRequest request)
        {
            // A null request passes a null URL to the logger instead of throwing here, and null is
            // returned.
            ViewModelLocator.Logger.DebugPrint(request?.Url);
            return request;
        }

        public static IFlurlRequest DebugPrint(this IFlurlRequest request, object data)
        {
            // With a null request only the serialized body is logged, because concatenating null
            // adds nothing.
            ViewModelLocator.Logger.DebugPrint(request?.Url + JsonConvert.SerializeObject(data, Formatting.None,
                                                   JsonKeySettings));
            return request;
        }

        public static IFlurlRequest DebugPrint(this Url url)
        {
            return new FlurlRequest(url).DebugPrint();
        }

        public static IFlurlRequest DebugPrint(this Uri uri)
        {
            return new FlurlRequest(uri).DebugPrint();
        }

        public static IFlurlRequest DebugPrint(this string url)
        {
            return new FlurlRequest(url).DebugPrint();
        }

        public static IFlurlRequest DebugPrint(this Url url, object data)
        {
            return new FlurlRequest(url).DebugPrint(data);
        }

        public static IFlurlRequest DebugPrint(this Uri uri, object data)
        {
            return new FlurlRequest(uri).DebugPrint(data);
        }

        public static IFlurlRequest DebugPrint(this string url, object data)
        {
            return new FlurlRequest(url).DebugPrint(data);
        }
    }
}
