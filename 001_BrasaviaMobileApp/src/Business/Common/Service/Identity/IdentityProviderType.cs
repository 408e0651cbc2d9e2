using System;
using System.Linq;

namespace Brasavia.Mobile.App.Business.Common.Service.Identity
{
    public static class IdentityProviderType
    {
        /// <summary>
        /// True for the providers that sign in through another company's account (the "idp" claim).
        /// </summary>
        public static bool IsAppleOrFacebookOrGoogle(string identityProvider)
        {
            return new[] { IdentityService.Apple, IdentityService.Facebook, IdentityService.Google }
                .Any(p => string.Equals(p, identityProvider, StringComparison.OrdinalIgnoreCase));
        }
    }
}
