/*
 * Trades a Google server auth code for an access token. It posts a form-encoded authorization_code
 * grant to the oauth2/v4/token path, on the base URL that BrasaviaApiHelper.GetHostUrl returns for
 * the "googleapis" key, and returns access_token from the JSON reply.
 */
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Newtonsoft.Json;

namespace Brasavia.Mobile.App.Business.Common.Helpers
{
    public static class GoogleAuthHelper
    {
        /// <summary>
        /// Only access_token is mapped, and Json.NET ignores any other fields in the reply.
        /// </summary>
        private class TokenResponse
        {
            [JsonProperty("access_token")]
            public string AccessToken { get; set; }
        }

        public static async Task<string> GetAccessTokenAsync(string serverAuthCode, string clientId, string clientSecret)
        {
            TokenResponse response = await BrasaviaApiHelper.GetHostUrl("googleapis", "https://www.googleapis.com").AppendPathSegment("oauth2/v4/token").PostUrlEncodedAsync(new
            {
                code = serverAuthCode,
                client_id = clientId,
                client_secret = clientSecret,
                redirect_uri = string.Empty,
                grant_type = "authorization_code"
            }).ReceiveJson<TokenResponse>();

            return response.AccessToken;
        }
    }
}
