using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Identity
{
    /// <summary>
    /// New tokens from a refresh. AccessTokenExpiration is in local time.
    /// </summary>
    public class RefreshResultModel : IAccessToken
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public DateTime AccessTokenExpiration { get; set; }
    }
}
