/*
 * Holds a signed-in user's access, refresh and identity tokens, the access token expiry and a list
 * of claims, and reads the username, name, email, picture and identity provider from that list by
 * claim type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Service.Identity
{
    public class BrasaviaIdentityModel : IAccessToken
    {
        public IEnumerable<ClaimModel> Claims { get; set; } = new List<ClaimModel>();

        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public string IdentityToken { get; set; }

        public DateTime AccessTokenExpiration { get; set; }

        /// <summary>
        /// Each lookup returns the value of the first claim whose type matches and null when none
        /// matches; Claims starts as an empty list, so these return null until claims are assigned.
        /// </summary>
        public string Username => Claims.FirstOrDefault(c => c.Type == "preferred_username")?.Value;
        public string Name => Claims.FirstOrDefault(c => c.Type == "name")?.Value;
        public string Email => Claims.FirstOrDefault(c => c.Type == "email")?.Value;
        public string Picture => Claims.FirstOrDefault(c => c.Type == "picture")?.Value;
        public string IdentityProvider => Claims.FirstOrDefault(c => c.Type == "idp")?.Value;
    }
}
