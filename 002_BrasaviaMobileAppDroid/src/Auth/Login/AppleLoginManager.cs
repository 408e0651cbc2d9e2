using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Features.Login;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Droid.Auth.Login
{
    /// <summary>
    /// Sign in with Apple has no native flow on Android, so it is never offered here.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class AppleLoginManager : IAppleLoginManager
    {
        public bool IsAvailable => false;

        public string FullName => null;

        public Task<AppleSignInCredentialState> GetCredentialStateAsync(string userId) => Task.FromResult(AppleSignInCredentialState.NotFound);

        public Task<string> LoginAsync() => throw new PlatformNotSupportedException("Sign in with Apple is not available on Android.");

        public Task LogoutAsync() => Task.CompletedTask;
    }
}
