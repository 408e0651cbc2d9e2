/*
 * Checks whether the auth handler sends a refreshed token instead of the stored one when the
 * stored token is close to expiry. The handler is built around a recording inner handler and two
 * delegates, one for the stored identity and one for the refresh result. After one GET, the test
 * checks which bearer value reached the inner handler.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Policies;
using Brasavia.Mobile.App.Business.Common.Service.Identity;
using Xunit;

namespace Brasavia.Mobile.App.Tests
{
    public class BusinessAuthTests
    {
        private class Recorder : HttpMessageHandler
        {
            public string Bearer;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Null when no Authorization header was set, so a missing token fails the equality
                // check instead of throwing.
                Bearer = request.Headers.Authorization?.Parameter;
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK));
            }
        }

        /// <summary>
        /// With 4 minutes left the token falls inside the five-minute window, so the refreshed
        /// token must be sent; with 6 minutes left the stored one is kept.
        /// </summary>
        [Theory]
        [InlineData(4, "new")]
        [InlineData(6, "old")]
        public async Task Token_expiring_within_five_minutes_is_refreshed_before_the_call(int minutesLeft, string expected)
        {
            var recorder = new Recorder();
            var handler = new AuthPolicyHandler(recorder,
                () => Task.FromResult<IAccessToken>(new BrasaviaIdentityModel { AccessToken = "old", AccessTokenExpiration = DateTime.Now.AddMinutes(minutesLeft) }),
                () => Task.FromResult<IAccessToken>(new RefreshResultModel { AccessToken = "new", AccessTokenExpiration = DateTime.Now.AddHours(1) }));

            await new HttpClient(handler).GetAsync("http://127.0.0.1/my/v1/customer/username");

            Assert.Equal(expected, recorder.Bearer);
        }
    }
}
