/*
 * Apple sign-in contract: availability, full name, login and logout, and a credential-state check
 * for a user id that returns one of four states.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Features.Login;

namespace Brasavia.Mobile.App.Features.Login
{
    public enum AppleSignInCredentialState
    {
        Authorized,
        Revoked,
        NotFound,
        Unknown
    }
    public interface IAppleLoginManager
    {
        bool IsAvailable { get; }
        string FullName { get; }

        Task<AppleSignInCredentialState> GetCredentialStateAsync(string userId);
        Task<string> LoginAsync();
        Task LogoutAsync();
    }
}
