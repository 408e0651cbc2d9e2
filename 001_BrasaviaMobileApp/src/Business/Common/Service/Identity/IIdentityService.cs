/*
 * Declares login, logout and token refresh per identity provider. Logout's hidden flag and
 * identity token are optional. Apple sign-in availability is exposed as a flag.
 */
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Identity
{
    public interface IIdentityService
    {
        Task<BrasaviaIdentityModel> LoginAsync(string identityProvider);
        Task LogoutAsync(string identityProvider, bool hidden = false, string identityToken = null);
        Task<RefreshResultModel> RefreshAsync(string refreshToken);
        bool IsAppleSignInAvailable { get; }
    }
}
