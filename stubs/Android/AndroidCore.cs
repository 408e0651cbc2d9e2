// Stands in for Android.App, Android.Content, Android.OS, Android.Net and Android.Util of Mono.Android: a phone
// (1080x2220 px at density 2.625) whose main thread is a queue that the host pumps (MainLooper), and an activity
// manager (ActivityManager) that creates activities from intents and runs their lifecycle.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.OS
{
    public interface IParcelable { }
    public interface IBinder { }
    internal sealed class Binder : Java.Lang.Object, IBinder { }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public ICollection<string> KeySet() => values.Keys;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public string GetString(string key) => Get(key) as string;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public void PutByte(string key, sbyte value) => values[key] = value;
        public void PutShort(string key, short value) => values[key] = value;
        public void PutInt(string key, int value) => values[key] = value;
        public void PutLong(string key, long value) => values[key] = value;
        public void PutFloat(string key, float value) => values[key] = value;
        public void PutDouble(string key, double value) => values[key] = value;
        public void PutString(string key, string value) => values[key] = value;
        public void PutParcelableArrayList(string key, IList<IParcelable> value) => values[key] = value;
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, Q = 29, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always API 33 here; on Android this is the running device's level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    /// <summary>
    /// The main thread: a queue of actions that the host pumps. Posted and delayed actions run only in Pump*,
    /// on the pumping thread, which is then the main thread. An exception thrown by an action leaves the pump,
    /// as a crash would.
    /// </summary>
    public static class MainLooper
    {
        static readonly object gate = new object();
        static readonly List<(long due, long seq, Action action)> queue = new List<(long, long, Action)>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static long seq;
        static int mainThreadId = -1;

        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == mainThreadId;

        // Makes the calling thread the main thread (done by Forms.Init, the activity manager and the pumps).
        public static void Bind() => mainThreadId = Thread.CurrentThread.ManagedThreadId;

        public static void Post(Action action) => PostDelayed(action, TimeSpan.Zero);

        public static void PostDelayed(Action action, TimeSpan delay)
        {
            lock (gate)
                queue.Add((clock.ElapsedMilliseconds + (long)Math.Max(0, delay.TotalMilliseconds), seq++, action));
        }

        public static int Pending { get { lock (gate) return queue.Count; } }

        /// <summary>Runs every action that is due now, including those that they post; returns how many ran.</summary>
        public static int Pump()
        {
            Bind();
            int ran = 0;
            while (true)
            {
                Action next = null;
                lock (gate)
                {
                    var now = clock.ElapsedMilliseconds;
                    int best = -1;
                    for (int i = 0; i < queue.Count; i++)
                        if (queue[i].due <= now && (best < 0 || queue[i].due < queue[best].due || (queue[i].due == queue[best].due && queue[i].seq < queue[best].seq)))
                            best = i;
                    if (best < 0)
                        return ran;
                    next = queue[best].action;
                    queue.RemoveAt(best);
                }
                next();
                ran++;
            }
        }

        /// <summary>Pumps until nothing has run for <paramref name="quiet"/>, or until <paramref name="max"/> has passed.</summary>
        public static void PumpUntilIdle(TimeSpan quiet, TimeSpan max) => PumpUntil(() => false, quiet, max);

        /// <summary>Pumps until <paramref name="done"/> holds (checked after each round), nothing has run for
        /// <paramref name="quiet"/>, or <paramref name="max"/> has passed. Returns whether done held.</summary>
        public static bool PumpUntil(Func<bool> done, TimeSpan quiet, TimeSpan max)
        {
            var start = clock.Elapsed;
            var last = start;
            while (true)
            {
                if (Pump() > 0)
                    last = clock.Elapsed;
                if (done())
                    return true;
                var now = clock.Elapsed;
                if (now - last >= quiet || now - start >= max)
                    return false;
                Thread.Sleep(5);
            }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public string Scheme { get { var i = text.IndexOf(':'); return i > 0 ? text.Substring(0, i) : null; } }
        public override string ToString() => text;
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Fixed values here; on Android these come from the device's display.
        /// </summary>
        public float Density { get; set; } = 2.625f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2220;
        public int DensityDpi => (int)(Density * 160);
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    [Flags] public enum ConfigChanges { Orientation = 0x80, KeyboardHidden = 0x20, ScreenSize = 0x400, UiMode = 0x200 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        // The system dimensions of this phone, in px: a 24 dp status bar and a 48 dp navigation bar.
        static readonly (string name, int id, float dp)[] dimens = { ("status_bar_height", 0x01050000, 24), ("navigation_bar_height", 0x01050001, 48) };
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        /// <summary>
        /// Only status_bar_height and navigation_bar_height of package android are known; every
        /// other lookup gives 0, which Android gives only for a resource it does not have.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
            => defType == "dimen" && defPackage == "android" ? dimens.FirstOrDefault(d => d.name == name).id : 0;

        public int GetDimensionPixelSize(int id)
        {
            var d = dimens.FirstOrDefault(x => x.id == id);
            if (d.name == null)
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            // Computed from the fixed dp values: 24 dp gives 63 px and 48 dp gives 126 px at
            // density 2.625.
            return (int)Math.Round(d.dp * DisplayMetrics.Density);
        }

        public class NotFoundException : Exception { public NotFoundException(string m) : base(m) { } }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000, MultipleTask = 0x08000000, NewTask = 0x10000000, ClearTop = 0x04000000,
        NewDocument = 0x00080000, ClearWhenTaskReset = 0x00080000, SingleTop = 0x20000000
    }

    public interface IDialogInterface { void Cancel(); void Dismiss(); }
    public interface IDialogInterfaceOnCancelListener { void OnCancel(IDialogInterface dialog); }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        public Intent() { }
        public Intent(string action) { Action = action; }
        /// <summary>
        /// The context is ignored here and only the class is kept; Android builds the component
        /// from the context's package and the class.
        /// </summary>
        public Intent(Context packageContext, Type type) { ComponentType = type; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        // The activity class this explicit intent names.
        public Type ComponentType { get; set; }
        /// <summary>
        /// Flags are only stored; Launch does not act on them, whereas Android applies ones such as
        /// ClearTop, NewTask and NoHistory to the task.
        /// </summary>
        public ActivityFlags Flags { get; private set; }
        public Bundle Extras { get; } = new Bundle();
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent PutExtra(string name, string value) { Extras.PutString(name, value); return this; }
        public string GetStringExtra(string name) => Extras.GetString(name);
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        static readonly Resources resources = new Resources();
        public virtual Resources Resources => resources;
        public virtual Context ApplicationContext => Android.App.Application.Context;

        /// <summary>
        /// Only the input method and notification services exist here; any other name gives null.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
            => name == InputMethodService ? Android.Views.InputMethods.InputMethodManager.Instance
                : name == NotificationService ? Android.App.NotificationManager.Instance : (Java.Lang.Object)null;

        public virtual void StartActivity(Intent intent) => Android.App.ActivityManager.StartActivity(intent, null, -1);
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label, Name, Icon, RoundIcon, Theme;
        public bool MainLauncher, NoHistory, Exported;
        public ConfigChanges ConfigurationChanges;
        public ScreenOrientation ScreenOrientation;
        public LaunchMode LaunchMode;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories;
        public string DataScheme, DataHost, DataPath;
    }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public interface IActivityLifecycleCallbacks
    {
        void OnActivityCreated(Activity activity, Bundle savedInstanceState);
        void OnActivityResumed(Activity activity);
        void OnActivityDestroyed(Activity activity);
    }

    public class Application : Context
    {
        static readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();
        public static Context Context { get; } = new Application();
        public override Context ApplicationContext => this;
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);
        internal static void Each(Action<IActivityLifecycleCallbacks> a) { foreach (var c in callbacks.ToArray()) a(c); }
    }

    public class Activity : Context
    {
        public Window Window { get; }
        public View CurrentFocus { get; set; }
        public Intent Intent { get; internal set; }
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public Application Application => (Application)Application.Context;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;

        public Activity() { Window = new Window(this); }

        protected virtual void OnCreate(Bundle savedInstanceState) => Application.Each(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() { }
        protected virtual void OnResume() => Application.Each(c => c.OnActivityResumed(this));
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() => Application.Each(c => c.OnActivityDestroyed(this));
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

        int state; // 1 created, 2 started, 3 resumed, 0 destroyed
        internal void Create(Bundle b) { state = 1; OnCreate(b); }
        internal void Start() { if (state == 1) { state = 2; OnStart(); } }
        internal void Resume() { if (state == 2) { state = 3; OnResume(); } }
        internal void Pause() { if (state == 3) { state = 2; OnPause(); } }
        internal void Stop() { Pause(); if (state == 2) { state = 1; OnStop(); } }
        internal void Destroy() { Stop(); state = 0; IsDestroyed = true; OnDestroy(); }
        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityManager.StartActivity(intent, this, requestCode);
        public void SetResult(Result resultCode, Intent data = null) { ResultCode = resultCode; ResultData = data; }

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            MainLooper.Post(() => ActivityManager.Remove(this));
        }

        public string GetString(int resId)
        {
            // An id that no Resource class holds gives null here, unlike Android, which throws
            // Resources.NotFoundException; a name missing from strings.xml also gives null.
            var (resource, name) = ResourceTable.Find(resId, "String");
            using (var stream = resource?.Assembly.GetManifestResourceStream("values/strings.xml"))
                return stream == null ? name : System.Xml.Linq.XElement.Load(stream).Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value;
        }
    }

    /// <summary>
    /// The system's activity manager: starts activities from intents on the main thread and runs their
    /// lifecycle, and records what was started. An implicit intent goes to the activity whose intent filter
    /// takes its action and data scheme; one that no activity here takes goes to another app (recorded in
    /// <see cref="OpenedElsewhere"/>), and an activity started for a result there comes back cancelled.
    /// </summary>
    public static class ActivityManager
    {
        public static readonly List<Activity> Stack = new List<Activity>();
        public static readonly List<Intent> Started = new List<Intent>();
        public static readonly List<Intent> OpenedElsewhere = new List<Intent>();
        public static Activity Top => Stack.LastOrDefault();

        internal static void StartActivity(Intent intent, Activity caller, int requestCode)
        {
            lock (Started)
                Started.Add(intent);
            MainLooper.Post(() => Launch(intent, caller, requestCode));
        }

        /// <summary>Creates the activity the intent names and runs OnCreate, OnStart and OnResume, as the system does on the
        /// main thread; returns it, or null when another app takes the intent.</summary>
        public static Activity Launch(Intent intent, Activity caller = null, int requestCode = -1)
        {
            MainLooper.Bind();
            var type = intent.ComponentType ?? Resolve(intent);
            if (type == null)
            {
                lock (OpenedElsewhere)
                    OpenedElsewhere.Add(intent);
                if (caller != null && requestCode >= 0)
                    MainLooper.Post(() => caller.DeliverResult(requestCode, Result.Canceled, null));
                return null;
            }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            var below = Top;
            below?.Pause();
            Stack.Add(activity);
            activity.Create(null);
            if (!activity.IsFinishing)
            {
                activity.Start();
                activity.Resume();
            }
            if (below != null && Stack.Contains(below) && !activity.IsFinishing)
                below.Stop();
            return activity;
        }

        /// <summary>The user leaves the app (home button): the top activity is paused and stopped.</summary>
        public static void MoveToBackground()
        {
            Top?.Stop();
        }

        /// <summary>The user comes back to the app (recent apps): the top activity is started and resumed.</summary>
        public static void MoveToForeground()
        {
            Top?.Start();
            Top?.Resume();
        }

        /// <summary>Hands an activity a result, as the system does when an activity started for a result ends.</summary>
        public static void DeliverResult(Activity activity, int requestCode, Result resultCode, Intent data)
            => activity.DeliverResult(requestCode, resultCode, data);

        internal static void Remove(Activity activity)
        {
            if (!Stack.Contains(activity))
                return;
            bool wasTop = Top == activity;
            Stack.Remove(activity);
            activity.Destroy();
            if (activity.Caller != null && activity.RequestCode >= 0)
                activity.Caller.DeliverResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            if (wasTop && Top != null)
            {
                Top.Start();
                Top.Resume();
            }
        }

        static Type Resolve(Intent intent)
        {
            var scheme = intent.Data?.Scheme;
            // Only the action and the data scheme are matched, and a filter without a scheme takes
            // any data; Android also checks categories, host and path, and a filter without data
            // does not take an intent that has data.
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(Types)
                .FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttributes<IntentFilterAttribute>()
                    .Any(f => f.Actions.Contains(intent.Action) && (f.DataScheme == null || f.DataScheme == scheme)));
        }

        internal static IEnumerable<Type> Types(Assembly a)
        {
            if (a.GetReferencedAssemblies().All(r => r.Name != typeof(Activity).Assembly.GetName().Name))
                return Type.EmptyTypes;
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }

    /// <summary>The app's resources as its Resource class lists them (there is no compiled resource table here).</summary>
    public static class ResourceTable
    {
        /// <summary>The app's Resource class holding this id in its nested class of this kind, and the id's name.</summary>
        public static (Type resource, string name) Find(int id, string kind)
        {
            foreach (var t in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(ActivityManager.Types))
                if (t.Name == kind && t.DeclaringType?.Name == "Resource")
                    foreach (var f in t.GetFields())
                        if (f.IsLiteral && f.FieldType == typeof(int) && (int)f.GetRawConstantValue() == id)
                            return (t.DeclaringType, f.Name);
            return (null, null);
        }

        public static int Id(Type resource, string kind, string name)
            => (int?)resource.GetNestedType(kind)?.GetField(name)?.GetRawConstantValue() ?? 0;
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        IDialogInterfaceOnCancelListener cancelListener;
        public Dialog(Context context) { Context = context; }
        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public bool CanceledOnTouchOutside { get; private set; }
        public View View { get; internal set; }
        // The dialog on screen, last shown first.
        public static readonly List<Dialog> Showing = new List<Dialog>();

        public void SetContentView(View view) => View = view;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
        public void Show() { IsShowing = true; Showing.Insert(0, this); }
        public void Dismiss() { IsShowing = false; Showing.Remove(this); }
        // The user presses back (or touches outside): a cancelable dialog is cancelled.
        public void Cancel()
        {
            if (!Cancelable)
                return;
            cancelListener?.OnCancel(this);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        internal (string text, EventHandler<DialogClickEventArgs> handler) Negative;
        AlertDialog(Context context) : base(context) { }

        // The user taps the negative button.
        public void ClickNegative()
        {
            Negative.handler?.Invoke(this, new DialogClickEventArgs(-2));
            Dismiss();
        }

        public string NegativeText => Negative.text;

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetView(View view) { dialog.View = view; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Negative = (text, handler); return this; }
            /// <summary>
            /// Each call returns the same dialog, unlike Android, where every Create makes a new
            /// one.
            /// </summary>
            public AlertDialog Create() => dialog;
        }
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        // The user blocks a channel in the device's settings by setting None.
        public NotificationImportance Importance { get; set; }
    }

    // The device's notification settings of this app: the channels it has created (kept while the process runs).
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        public void CreateNotificationChannel(NotificationChannel channel) { lock (channels) if (!channels.ContainsKey(channel.Id)) channels[channel.Id] = channel; }
        public void DeleteNotificationChannel(string channelId) { lock (channels) channels.Remove(channelId); }
        public NotificationChannel GetNotificationChannel(string channelId) { lock (channels) return channels.TryGetValue(channelId, out var c) ? c : null; }
    }
}
