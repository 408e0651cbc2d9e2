/*
 * Holds an access token, its refresh token and the access token's expiry time.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Identity
{
    public interface IAccessToken
    {
        string AccessToken { get; set; }

        string RefreshToken { get; set; }

        DateTime AccessTokenExpiration { get; set; }
    }
}
