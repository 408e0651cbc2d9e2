// Stands in for the vendor SDK bindings the Android head calls: Firebase Analytics, the Facebook SDK (login and app
// events), Google sign-in (Play services), Play Core in-app review, Plugin.CurrentActivity, Glide, and the Android
// start-up parts of Rg.Plugins.Popup, Xamarin.Forms.Maps, Xamarin.Essentials and Xamarin.CommunityToolkit.
// Analytics record what they are given. No Google or Facebook account and no store exist on this machine: their
// sign-in screens come back cancelled, and the store has no review to show.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();
        public static readonly List<(string name, Bundle parameters)> Logged = new List<(string, Bundle)>();
        public static FirebaseAnalytics GetInstance(Context context) => instance;
        public string UserId { get; private set; }
        /// <summary>
        /// Each event is only added to Logged, under a lock, and nothing is sent anywhere; the real
        /// FirebaseAnalytics uploads it to Firebase.
        /// </summary>
        public void LogEvent(string name, Bundle parameters) { lock (Logged) Logged.Add((name, parameters)); }
        public void SetUserId(string id) => UserId = id;
    }
}

namespace Xamarin.Facebook
{
    public static class FacebookSdk
    {
        // The SDK's request codes: 0xface and the 100 after it.
        public const int CallbackRequestCodeOffset = 0xface;
        public static bool IsFacebookRequestCode(int requestCode) => requestCode >= CallbackRequestCodeOffset && requestCode < CallbackRequestCodeOffset + 100;
    }

    public class FacebookException : Exception { public FacebookException(string message) : base(message) { } }

    public interface IFacebookCallback
    {
        void OnSuccess(Java.Lang.Object result);
        void OnCancel();
        void OnError(FacebookException error);
    }

    public interface ICallbackManager { bool OnActivityResult(int requestCode, int resultCode, Intent data); }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new CallbackManager();

        internal sealed class CallbackManager : Java.Lang.Object, ICallbackManager
        {
            internal readonly Dictionary<int, Func<int, Intent, bool>> Callbacks = new Dictionary<int, Func<int, Intent, bool>>();
            public bool OnActivityResult(int requestCode, int resultCode, Intent data)
                => Callbacks.TryGetValue(requestCode, out var c) && c(resultCode, data);
        }
    }

    public class AccessToken : Java.Lang.Object
    {
        public AccessToken(string token) { Token = token; }
        public string Token { get; }
        public static AccessToken CurrentAccessToken { get; internal set; }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        public LoginResult(AccessToken token) { AccessToken = token; }
        public AccessToken AccessToken { get; }
    }

    public class LoginManager : Java.Lang.Object
    {
        public const int LoginRequestCode = FacebookSdk.CallbackRequestCodeOffset;
        public static LoginManager Instance { get; } = new LoginManager();

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            ((CallbackManagerFactory.CallbackManager)callbackManager).Callbacks[LoginRequestCode] = (resultCode, data) =>
            {
                var token = data?.GetStringExtra("access_token");
                if (resultCode == (int)Result.Ok && token != null)
                    callback.OnSuccess(new LoginResult(AccessToken.CurrentAccessToken = new AccessToken(token)));
                else
                    callback.OnCancel();
                return true;
            };
        }

        // Opens Facebook's login screen (the Facebook app or its web page) for a result.
        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions)
            => activity.StartActivityForResult(new Intent("com.facebook.login.LOGIN").PutExtra("permissions", string.Join(",", permissions)), LoginRequestCode);

        public void LogOut() => AccessToken.CurrentAccessToken = null;
    }
}

namespace Xamarin.Facebook.AppEvents
{
    public class AppEventsLogger : Java.Lang.Object
    {
        public static readonly List<(string name, double? valueToSum, Bundle parameters)> Logged = new List<(string, double?, Bundle)>();
        public static AppEventsLogger NewLogger(Context context) => new AppEventsLogger();
        /// <summary>
        /// Events are only kept in Logged, under a lock; the real logger sends them to Facebook.
        /// </summary>
        public void LogEvent(string name, Bundle parameters) { lock (Logged) Logged.Add((name, null, parameters)); }
        public void LogEvent(string name, double valueToSum, Bundle parameters) { lock (Logged) Logged.Add((name, valueToSum, parameters)); }
        /// <summary>
        /// The purchase is recorded with the currency code appended to the event name, for example
        /// "fb_mobile_purchase:EUR". The real logger sends a purchase event with the currency as a
        /// parameter.
        /// </summary>
        public void LogPurchase(Java.Math.BigDecimal amount, Java.Util.Currency currency, Bundle parameters)
        {
            lock (Logged)
                Logged.Add(("fb_mobile_purchase:" + currency, amount.DoubleValue, parameters));
        }
    }
}

namespace Android.Gms.Common.Apis
{
    public class Statuses : Java.Lang.Object
    {
        public const int SignInCancelled = 12501;
        public Statuses(int code) { StatusCode = code; }
        public int StatusCode { get; }
        public bool IsSuccess => StatusCode == 0;
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public class GoogleSignInAccount : Java.Lang.Object
    {
        public string IdToken { get; internal set; }
        public string Email { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class GoogleSignInResult : Java.Lang.Object
    {
        public GoogleSignInResult(GoogleSignInAccount account, Android.Gms.Common.Apis.Statuses status) { SignInAccount = account; Status = status; }
        public GoogleSignInAccount SignInAccount { get; }
        public Android.Gms.Common.Apis.Statuses Status { get; }
        public bool IsSuccess => Status.IsSuccess;
    }

    public class GoogleSignInOptions : Java.Lang.Object
    {
        public static readonly GoogleSignInOptions DefaultSignIn = new GoogleSignInOptions();
        public string ServerClientId { get; private set; }
        public bool Email { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly GoogleSignInOptions options = new GoogleSignInOptions();
            public Builder(GoogleSignInOptions from) { options.ServerClientId = from.ServerClientId; options.Email = from.Email; }
            public Builder RequestIdToken(string serverClientId) { options.ServerClientId = serverClientId; return this; }
            public Builder RequestEmail() { options.Email = true; return this; }
            /// <summary>
            /// Build hands back the builder's single instance, so later builder calls change
            /// options that were already built. The real Builder creates a new GoogleSignInOptions
            /// on each build.
            /// </summary>
            public GoogleSignInOptions Build() => options;
        }
    }

    public class GoogleSignInClient : Java.Lang.Object
    {
        internal GoogleSignInClient(GoogleSignInOptions options) { Options = options; }
        public GoogleSignInOptions Options { get; }
        // Google's account picker, an activity of Play services.
        public Intent SignInIntent => new Intent("com.google.android.gms.auth.GOOGLE_SIGN_IN").PutExtra("server_client_id", Options.ServerClientId);
        /// <summary>
        /// Completes at once without doing anything, unlike the real client, which signs the
        /// account out through Play services.
        /// </summary>
        public System.Threading.Tasks.Task SignOutAsync() => System.Threading.Tasks.Task.CompletedTask;
    }

    public static class GoogleSignIn
    {
        public static GoogleSignInClient GetClient(Activity activity, GoogleSignInOptions options) => new GoogleSignInClient(options);
    }
}

namespace Android.Gms.Auth.Api
{
    using Android.Gms.Auth.Api.SignIn;

    public interface IGoogleSignInApi { GoogleSignInResult GetSignInResultFromIntent(Intent data); }

    public static class Auth
    {
        public static IGoogleSignInApi GoogleSignInApi { get; } = new SignInApi();

        sealed class SignInApi : IGoogleSignInApi
        {
            // The picker's answer: an account in the intent, or none when the user backed out.
            public GoogleSignInResult GetSignInResultFromIntent(Intent data)
            {
                var token = data?.GetStringExtra("id_token");
                return token == null
                    ? new GoogleSignInResult(null, new Android.Gms.Common.Apis.Statuses(Android.Gms.Common.Apis.Statuses.SignInCancelled))
                    : new GoogleSignInResult(new GoogleSignInAccount { IdToken = token, Email = data.GetStringExtra("email"), DisplayName = data.GetStringExtra("display_name") }, new Android.Gms.Common.Apis.Statuses(0));
            }
        }
    }
}

namespace Com.Google.Android.Play.Core.Tasks
{
    public interface IOnCompleteListener { void OnComplete(Task task); }

    public class Task : Java.Lang.Object
    {
        readonly Java.Lang.Object result;
        internal Task(bool successful, Java.Lang.Object result) { IsSuccessful = successful; this.result = result; }
        public bool IsSuccessful { get; }
        /// <summary>
        /// Always true in this stub, whereas a real Play Core task can still be pending.
        /// </summary>
        public bool IsComplete => true;
        public Java.Lang.Object GetResult(Java.Lang.Class type) => IsSuccessful ? result : throw new InvalidOperationException("Task is not successful");

        // Listeners are called on the main thread.
        public Task AddOnCompleteListener(IOnCompleteListener listener)
        {
            global::Android.OS.MainLooper.Post(() => listener.OnComplete(this));
            return this;
        }
    }
}

namespace Com.Google.Android.Play.Core.Review
{
    using Com.Google.Android.Play.Core.Tasks;

    public class ReviewInfo : Java.Lang.Object { }

    public interface IReviewManager : IDisposable
    {
        Task RequestReviewFlow();
        Task LaunchReviewFlow(global::Android.App.Activity activity, ReviewInfo reviewInfo);
    }

    public static class ReviewManagerFactory
    {
        public static IReviewManager Create(Context context) => new StoreReviewManager();

        /// <summary>How many times the app asked the store for a review.</summary>
        public static int ReviewFlowsRequested { get; private set; }

        // The store of this machine: it has no review to show, so the request fails.
        sealed class StoreReviewManager : Java.Lang.Object, IReviewManager
        {
            public Task RequestReviewFlow()
            {
                ReviewFlowsRequested++;
                return new Task(false, null);
            }
            public Task LaunchReviewFlow(global::Android.App.Activity activity, ReviewInfo reviewInfo) => new Task(true, null);
        }
    }
}

namespace Com.Google.Android.Play.Core.Review.Testing
{
    using Com.Google.Android.Play.Core.Tasks;

    // Play Core's fake for tests: the request gives a review info, and the flow completes without showing anything.
    public class FakeReviewManager : Java.Lang.Object, IReviewManager
    {
        public FakeReviewManager(Context context) { }
        public Task RequestReviewFlow() => new Task(true, new ReviewInfo());
        public Task LaunchReviewFlow(global::Android.App.Activity activity, ReviewInfo reviewInfo) => new Task(true, null);
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        // Follows the app's activities through the application's lifecycle callbacks once initialised.
        sealed class CurrentActivityImplementation : ICurrentActivity, IActivityLifecycleCallbacks
        {
            bool registered;
            public Activity Activity { get; set; }
            public Context AppContext => Application.Context;

            public void Init(Activity activity, Bundle bundle)
            {
                if (!registered)
                    activity.Application.RegisterActivityLifecycleCallbacks(this);
                registered = true;
                Activity = activity;
            }

            public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;
            public void OnActivityResumed(Activity activity) => Activity = activity;
            public void OnActivityDestroyed(Activity activity) { if (Activity == activity) Activity = null; }
        }
    }
}

namespace Android.Glide
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// Only sets the flag; the real Init registers Glide's image handling with Xamarin.Forms.
        /// </summary>
        public static void Init(Activity activity) => IsInitialized = true;
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// Only sets the flag; the real Init sets up the popup renderers.
        /// </summary>
        public static void Init(Context context) => IsInitialized = true;
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// Only sets the flag; the real Init sets up Google Maps for Xamarin.Forms.Maps.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) => IsInitialized = true;
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }
        // Every permission result handed in, last first.
        public static readonly List<(int requestCode, string[] permissions, Permission[] grantResults)> PermissionResults = new List<(int, string[], Permission[])>();
        /// <summary>
        /// Only stores the activity, whereas the real Init also follows the activity lifecycle.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;
        /// <summary>
        /// Results are only recorded, newest first; the real method completes the pending
        /// permission requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
            => PermissionResults.Insert(0, (requestCode, permissions, grantResults));
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    using Xamarin.Forms.Platform.Android;

    public class MediaElementRenderer : global::Android.Widget.FrameLayout, IVisualElementRenderer
    {
        public MediaElementRenderer(Context context) : base(context) { }
        public MediaElement Element { get; private set; }
        Xamarin.Forms.VisualElement IVisualElementRenderer.Element => Element;
        public global::Android.Views.View View => this;

        public void SetElement(Xamarin.Forms.VisualElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= OnElementPropertyChanged;
            Element = (MediaElement)element;
            if (Element != null)
                Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<MediaElement>(old, Element));
        }

        /// <summary>
        /// Empty, so nothing is played or shown, unlike the real renderer, which drives a media
        /// player.
        /// </summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<MediaElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }
}
