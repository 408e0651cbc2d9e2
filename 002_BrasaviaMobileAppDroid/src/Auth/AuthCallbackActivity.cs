using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.Browser.CustomTabs;
using Plugin.CurrentActivity;

namespace Brasavia.Mobile.App.Droid.Auth
{
    /// <summary>
    /// Receives the brasaviaapp:// link that a browser sign-in ends on and hands it to the flow that opened the
    /// browser; only one browser flow is open at a time.
    /// </summary>
    [Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "brasaviaapp")]
    public class AuthCallbackActivity : Activity
    {
        private static TaskCompletionSource<string> _pending;

        /// <summary>
        /// Opens the url in a custom tab and completes with the callback link, or with null when the flow is
        /// cancelled.
        /// </summary>
        public static Task<string> OpenAsync(string url)
        {
            Cancel();
            var pending = _pending = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            new CustomTabsIntent.Builder().Build().LaunchUrl(CrossCurrentActivity.Current.Activity, Android.Net.Uri.Parse(url));
            return pending.Task;
        }

        public static void Cancel() => _pending?.TrySetResult(null);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _pending?.TrySetResult(Intent?.DataString);
            Finish();
        }
    }
}
