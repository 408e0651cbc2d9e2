/*
 * Starts Google sign-in from the current activity and completes a static pending task when
 * MainActivity passes the result to HandleCallback. A new login first completes any earlier
 * pending one with null, so only the latest request is waited on. LogoutAsync signs out the client
 * kept from the last login.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Auth.Api.SignIn;
using Brasavia.Mobile.App.Features.Login;
using Plugin.CurrentActivity;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Droid.Auth.Login
{
    /// <summary>
    /// Google sign-in through Play services. LoginAsync gives the account's id token, or null when the user
    /// backed out; MainActivity hands the result of request code 9001 to HandleCallback.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class GoogleLoginManager : IGoogleLoginManager
    {
        public const int SignInRequestCode = 9001;

        private static TaskCompletionSource<string> _pending;
        private GoogleSignInClient _client;

        public Task<string> LoginAsync()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            // The id token is requested for the client id in the default_web_client_id string
            // resource.
            var options = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn)
                .RequestIdToken(activity.GetString(Resource.String.default_web_client_id))
                .RequestEmail()
                .Build();
            _client = GoogleSignIn.GetClient(activity, options);

            _pending?.TrySetResult(null);
            var pending = _pending = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            activity.StartActivityForResult(_client.SignInIntent, SignInRequestCode);
            return pending.Task;
        }

        /// <summary>
        /// Static because the result comes through MainActivity, not this instance. A null or
        /// failed result, or an account without a token, ends the login with null.
        /// </summary>
        public static void HandleCallback(GoogleSignInResult result)
        {
            if (result != null && result.IsSuccess)
            {
                _pending?.TrySetResult(result.SignInAccount?.IdToken);
            }
            else
            {
                _pending?.TrySetResult(null);
            }
        }

        /// <summary>
        /// Does nothing before the first LoginAsync, because no client exists yet.
        /// </summary>
        public async Task LogoutAsync()
        {
            if (_client != null)
            {
                await _client.SignOutAsync();
            }
        }
    }
}
