using Brasavia.Mobile.App.Business.Common.Service.AppContent;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl.Http;
using Flurl.Http.Configuration;
using Polly;
using Polly.Retry;
using Polly.Timeout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Polly.Wrap;
using Brasavia.Mobile.App.Business.Common.Service.Identity;

namespace Brasavia.Mobile.App.Business.Common.Policies
{
    /// <summary>
    /// Adds a bearer token to each request. The token is refreshed ahead of time when it is close
    /// to expiring, and once more after a 401.
    /// </summary>
    public class AuthPolicyHandler : DelegatingHandler
    {
        private readonly Func<Task<IAccessToken>> _getAccessTokenAsync;
        private readonly Func<Task<IAccessToken>> _refreshAccessTokenAsync;
        private readonly AsyncPolicyWrap<HttpResponseMessage> _policy;

        public AuthPolicyHandler(
            HttpMessageHandler innerHandler,
            Func<Task<IAccessToken>> getAccessTokenAsync,
            Func<Task<IAccessToken>> refreshAccessTokenAsync) : base(innerHandler)
        {
            _getAccessTokenAsync = getAccessTokenAsync;
            _refreshAccessTokenAsync = refreshAccessTokenAsync;
            _policy = Policies.AuthPolicyStrategy(refreshAccessTokenAsync);
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var accessToken = await _getAccessTokenAsync().ConfigureAwait(false);

            // The token is refreshed if it expires within 5 minutes. The comparison uses local
            // time, so AccessTokenExpiration has to be in local time as well.
            if ((accessToken.AccessTokenExpiration - DateTime.Now).TotalMinutes < 5)
                accessToken = await _refreshAccessTokenAsync().ConfigureAwait(false) ?? accessToken;

            // The token goes through the Polly context so that the 401 retry can replace it. The
            // header is set again on every attempt, using the context value.
            return await _policy.ExecuteAsync(async (context, ct) =>
            {
                var bearerAccessToken = context["access_token"]?.ToString();
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", bearerAccessToken);
                return await base.SendAsync(request, ct);
            }, new Polly.Context { { "access_token", accessToken.AccessToken } }, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Shared Polly policies for HTTP calls. Every property getter builds a new policy instance.
    /// </summary>
    public static class Policies
    {
        /// <summary>
        /// Returns a timeout policy for 10 seconds
        /// </summary>
        private static AsyncTimeoutPolicy<HttpResponseMessage> TimeoutPolicy
        {
            get
            {
                // Each attempt is limited to 10 seconds. It uses optimistic timeout, so the
                // delegate must observe the cancellation token it is passed.
                return Policy.TimeoutAsync<HttpResponseMessage>(10, onTimeoutAsync: (context, timespan, task) =>
                {
                    ViewModelLocator.Analytics.Track($"Timeout delegate fired after {timespan.Seconds} seconds", AnalyticsAreas.Login, AnalyticsSeverity.Detailed);
                    return Task.CompletedTask;
                });
            }
        }

        /// <summary>
        /// Returns a retry policy that retries 3 times with an increasing delay between each retry
        /// </summary>
        private static AsyncRetryPolicy<HttpResponseMessage> RetryPolicy
        {
            get
            {
                return Policy
                .HandleResult<HttpResponseMessage>(r => HttpStatusCodesToRetry.Contains(r.StatusCode))
                .Or<Polly.Timeout.TimeoutRejectedException>()
                .WaitAndRetryAsync(new[]
            {
                TimeSpan.FromSeconds(1),
                TimeSpan.FromSeconds(2),
                TimeSpan.FromSeconds(5)
            }, (delegateResult, timeSpan, retryCount, context) =>
            {
                ViewModelLocator.Analytics.Track($"Retry delegate fired, attempt {retryCount}", AnalyticsAreas.Login, AnalyticsSeverity.Detailed);
            });
            }
        }

        /// <summary>
        /// Status codes to retry on
        /// </summary>
        private static readonly IEnumerable<HttpStatusCode> HttpStatusCodesToRetry = new HttpStatusCode[]
        {
            HttpStatusCode.RequestTimeout, // 408
            HttpStatusCode.InternalServerError, // 500
            HttpStatusCode.BadGateway, // 502
            HttpStatusCode.ServiceUnavailable, // 503
            HttpStatusCode.GatewayTimeout // 504
        };

        /// <summary>
        /// Policy strategy for requests
        /// The policy wrapper execution order goes from left to right and then resets or "breaks"
        /// If response == 408, RetryPolicy will wait and retry
        /// Retry delegate is fired on every timeout
        /// If request times out the delegate is fired
        /// </summary>
        public static AsyncPolicyWrap<HttpResponseMessage> PolicyStrategy
        {
            get
            {
                // Retry is the outer policy, so every retry attempt gets its own fresh 10-second
                // timeout.
                return Policy.WrapAsync(RetryPolicy, TimeoutPolicy);
            }
        }

        /// <summary>
        /// Policy strategy for authorized requests
        /// </summary>
        public static AsyncPolicyWrap<HttpResponseMessage> AuthPolicyStrategy(Func<Task<IAccessToken>> refreshAccessTokenAsync)
        {
            // Retries once after a 401. Before the retry it stores the refreshed token in the
            // context. If there is no refresher or the refresh fails, the retry runs with the old
            // token.
            var refreshTokenPolicy = Policy
                .HandleResult<HttpResponseMessage>(r => r.StatusCode == HttpStatusCode.Unauthorized)
                .RetryAsync(1, async (result, retryCount, context) =>
                {
                    ViewModelLocator.Analytics.Track("Received unauthorized result, attempting to refresh the access token and retry once", AnalyticsAreas.Login, AnalyticsSeverity.Normal);

                    if (refreshAccessTokenAsync == null)
                    {
                        ViewModelLocator.Logger.TrackError(new Exception("No refresh token function assigned"));
                        return;
                    }

                    var accessToken = await refreshAccessTokenAsync();

                    if (accessToken == null)
                    {
                        ViewModelLocator.Logger.TrackError(new Exception("Failed to refresh access token"));
                        return;
                    }

                    ViewModelLocator.Analytics.Track("Received authorized result", AnalyticsAreas.Login, AnalyticsSeverity.Normal);
                    context["access_token"] = accessToken.AccessToken;
                });

            // The 401 handling is innermost, so the timeout covers both the refresh and the
            // retried send.
            var policyStrategy = Policy.WrapAsync(RetryPolicy, TimeoutPolicy, refreshTokenPolicy);

            return policyStrategy;
        }
    }

    // Add the PolicyHandler to the HTTP message handler chain to wrap requests
    public class PolicyHandler : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The same request message is sent again on every retry.
            return Policies.PolicyStrategy.ExecuteAsync(ct => base.SendAsync(request, ct), cancellationToken);
        }

        public static Task<HttpResponseMessage> WrapSendAsync(HttpRequestMessage request, CancellationToken cancellationToken, Func<CancellationToken, Task<HttpResponseMessage>> sendTask)
        {
            // The caller's delegate is run again on every retry, so it must build a new request
            // each time, and it is given the token that the timeout cancels.
            return Policies.PolicyStrategy.ExecuteAsync(ct => sendTask(ct), cancellationToken); // Pass pollys policyStrategy in as a delegate so it can reexecute the entire method for every retry
        }
    }

    /// <summary>
    /// Flurl client factory that places the retry and timeout handler in front of the default
    /// handler.
    /// </summary>
    public class PollyHttpClientFactory : DefaultHttpClientFactory
    {
        public override HttpMessageHandler CreateMessageHandler()
        {
            return new PolicyHandler() { InnerHandler = base.CreateMessageHandler() };
        }
    }
}
