using System.Threading.Tasks;
using Brasavia.Mobile.App.Features.Login;
using Plugin.CurrentActivity;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Droid.Auth.Login
{
    /// <summary>
    /// Facebook sign-in through the Facebook SDK. LoginAsync gives the access token, or null when the user
    /// cancelled; MainActivity forwards Facebook's activity results to CallbackManager.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class FacebookLoginManager : IFacebookLoginManager
    {
        /// <summary>
        /// Created before any activity result can arrive.
        /// </summary>
        public static ICallbackManager CallbackManager { get; } = CallbackManagerFactory.Create();

        private static TaskCompletionSource<string> _pending;

        static FacebookLoginManager()
        {
            LoginManager.Instance.RegisterCallback(CallbackManager, new Callback());
        }

        public Task<string> LoginAsync()
        {
            _pending?.TrySetResult(null);
            var pending = _pending = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            LoginManager.Instance.LogInWithReadPermissions(CrossCurrentActivity.Current.Activity, new[] { "public_profile", "email" });
            return pending.Task;
        }

        public Task LogoutAsync()
        {
            LoginManager.Instance.LogOut();
            return Task.CompletedTask;
        }

        private class Callback : Java.Lang.Object, IFacebookCallback
        {
            public void OnSuccess(Java.Lang.Object result) => _pending?.TrySetResult((result as LoginResult)?.AccessToken?.Token);

            public void OnCancel() => _pending?.TrySetResult(null);

            public void OnError(FacebookException error) => _pending?.TrySetException(error);
        }
    }
}
