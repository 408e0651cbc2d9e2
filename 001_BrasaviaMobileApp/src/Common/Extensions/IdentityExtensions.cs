/*
 * Builds a text dump of a login result: each claim as "type: value", then the refresh token and
 * the access token.
 */
using System.Text;
using Brasavia.Mobile.App.Business.Common.Service.Identity;

namespace Brasavia.Mobile.App.Common.Extensions
{
    public static class IdentityExtensions
    {
        public static string GetLoginInfo(this BrasaviaIdentityModel result)
        {
            var message = new StringBuilder(128);
            foreach (var claim in result.Claims)
                message.AppendFormat("{0}: {1}\n", claim.Type, claim.Value);

            // A missing refresh token prints as "none".
            message.AppendFormat("\n{0}: {1}\n", "refresh token", result.RefreshToken ?? "none");
            message.AppendFormat("\n{0}: {1}\n", "access token", result.AccessToken);
            return message.ToString();
        }
    }
}
