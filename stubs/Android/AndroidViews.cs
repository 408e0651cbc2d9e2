// Stands in for Android.Views, Android.Widget, Android.Webkit, Android.Graphics, Android.Text of Mono.Android and
// the AndroidX/Material widgets the head uses: views that keep what they are given (text, padding, colours,
// scroll positions) with no drawing. LayoutInflater builds views from the app's layout files, which the app
// embeds as "layout/NAME.xml" resources beside its Resource class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) { A = (byte)(argb >> 24); R = (byte)(argb >> 16); G = (byte)(argb >> 8); B = (byte)argb; }
        public Color(int r, int g, int b, int a) { A = (byte)a; R = (byte)r; G = (byte)g; B = (byte)b; }
        public byte A, R, G, B;
        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
        public static Color Transparent => new Color(0);
        public static Color Black => new Color(0, 0, 0, 255);
        public static Color White => new Color(255, 255, 255, 255);
        public override string ToString() => "#" + ToArgb().ToString("X8");
    }

    public class Canvas : Java.Lang.Object
    {
        public readonly List<Paint> Painted = new List<Paint>();
        public void DrawPaint(Paint paint) => Painted.Add(paint);
    }

    public class Paint : Java.Lang.Object
    {
        public bool Dither { get; set; }
        public Shader Shader { get; private set; }
        public Shader SetShader(Shader shader) => Shader = shader;
    }

    public class Shader : Java.Lang.Object
    {
        public sealed class TileMode : Java.Lang.Object
        {
            public static readonly TileMode Clamp = new TileMode(), Mirror = new TileMode(), Repeat = new TileMode();
        }
    }

    public class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
            : this(x0, y0, x1, y1, new[] { color0.ToArgb(), color1.ToArgb() }, null, tile) { }
        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
        {
            // Like Android, fewer than two colours throws; but positions is ignored here, so a
            // positions array whose length differs from colors passes, where Android throws
            // IllegalArgumentException, and only the colours and y1 are kept.
            if (colors.Length < 2)
                throw new ArgumentException("needs >= 2 number of colors");
            Colors = colors;
            Y1 = y1;
        }
        public int[] Colors { get; }
        public float Y1 { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }
    public class ColorDrawable : Drawable { public ColorDrawable(Color color) { Color = color; } public Color Color { get; } }
    public class GradientDrawable : Drawable
    {
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public void SetStroke(int width, Color color) { StrokeWidth = width; StrokeColor = color; }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, NumberFlagDecimal = 0x2000, TextFlagNoSuggestions = 0x80000 }
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }
    public interface ISpanned { }

    public static class Html
    {
        sealed class Spanned : Java.Lang.Object, ISpanned { public Spanned(string s) : base(s) { } }

        // The text of the markup: line breaks for <br> and block ends, tags dropped, entities decoded.
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            // The flags are ignored and the result carries no styling spans; Android's ModeLegacy
            // puts two line breaks between block elements and ModeCompact one, while here each
            // </p> or </div> gives one.
            var s = Regex.Replace(source ?? "", @"\s+", " ");
            s = Regex.Replace(s, @"<br\s*/?>|</p>|</div>", "\n", RegexOptions.IgnoreCase);
            return new Spanned(WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]*>", "")));
        }
    }
}

namespace Android.Views
{
    [Flags] public enum StatusBarVisibility { Visible = 0, Hidden = 1 }
    [Flags] public enum SystemUiFlags { Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LightStatusBar = 0x2000 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    [Flags] public enum MetaKeyStates { None = 0 }

    public class MotionEvent : Java.Lang.Object
    {
        float x, y;
        public MotionEvent(MotionEventActions action) { ActionMasked = action; }
        // A touch at (x, y) px in the view's coordinates; the times are in ms, downTime when the finger went down.
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
            => new MotionEvent(action) { DownTime = downTime, EventTime = eventTime, x = x, y = y };
        public MotionEventActions ActionMasked { get; }
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public float GetX() => x;
        public float GetY() => y;
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        /// <summary>
        /// A view with no id has 0 here, where Android starts every view at View.NO_ID, which is
        /// -1; so FindViewById(0) can match an unnamed view in this stub.
        /// </summary>
        public int Id { get; set; }
        public string Tag { get; set; }
        public ViewGroup Parent { get; internal set; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public bool HasFocus { get; private set; }
        public Android.OS.IBinder WindowToken { get; } = new Android.OS.Binder();
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public Drawable Background { get; private set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int ScrollX { get; protected set; }
        public int ScrollY { get; protected set; }

        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        IOnTouchListener touchListener;
        public void SetOnTouchListener(IOnTouchListener listener) => touchListener = listener;
        // A touch on this view goes to its touch listener.
        public virtual bool DispatchTouchEvent(MotionEvent e) => touchListener?.OnTouch(this, e) ?? false;
        // Runs the action on the main thread, after what is already queued.
        public bool Post(Action action) { Android.OS.MainLooper.Post(action); return true; }
        public void RequestFocus() => HasFocus = true;
        public void ClearFocus() => HasFocus = false;
        // The parent places the view (px, in the parent's coordinates); the view then places what it holds.
        public void Layout(int l, int t, int r, int b) { Left = l; Top = t; Width = r - l; Height = b - t; OnLayout(true, l, t, r, b); }
        protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetBackground(Drawable background) => Background = background;
        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public virtual View FindViewById(int id) => Id == id ? this : null;

        public void ScrollTo(int x, int y)
        {
            int oldX = ScrollX, oldY = ScrollY;
            ScrollX = x;
            ScrollY = y;
            // The event fires on every call here, even when the position is unchanged; Android's
            // ScrollTo does nothing when x and y equal the current scroll.
            ScrollChange?.Invoke(this, new ScrollChangeEventArgs(x, y, oldX, oldY));
        }

        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(int x, int y, int oldX, int oldY) { ScrollX = x; ScrollY = y; OldScrollX = oldX; OldScrollY = oldY; }
            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }

        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }
        public readonly List<View> Children = new List<View>();

        // The size a child asks of its parent, in px (or MatchParent).
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int BottomMargin { get; set; }
        }

        /// <summary>
        /// A child that already has a parent is added anyway here; Android throws
        /// IllegalStateException until the child is removed from its old parent.
        /// </summary>
        public void AddView(View child) { Children.Add(child); child.Parent = this; }
        public void RemoveAllViews() { Children.ForEach(c => c.Parent = null); Children.Clear(); }
        public int ChildCount => Children.Count;
        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;
        public override View FindViewById(int id) => base.FindViewById(id) ?? Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        protected virtual void DispatchDraw(Canvas canvas) { }
        // The draw pass of this view: what the view system calls for each frame.
        public void Draw(Canvas canvas) => DispatchDraw(canvas);
    }

    public class Window : Java.Lang.Object
    {
        public Window(Context context) { DecorView = new ViewGroup(context); }
        public View DecorView { get; }
        public Color StatusBarColor { get; private set; }
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater FromContext(Context context) => new LayoutInflater(context);

        /// <summary>Builds the views of the app's layout file with this id: each element becomes the widget of its
        /// name (Android.Widget.X, otherwise a plain view group), with its android:id and text.</summary>
        public View Inflate(int resource, ViewGroup root)
        {
            var (type, name) = Android.App.ResourceTable.Find(resource, "Layout");
            if (type == null)
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
            using (var stream = type.Assembly.GetManifestResourceStream("layout/" + name + ".xml"))
            {
                if (stream == null)
                    throw new Android.Content.Res.Resources.NotFoundException("layout/" + name + ".xml");
                // With a root given, Android's Inflate attaches the view and returns the root, not
                // the inflated view; here the inflated view is returned either way.
                var view = Build(XElement.Load(stream), type);
                root?.AddView(view);
                return view;
            }
        }

        View Build(XElement e, Type resource)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var name = e.Name.LocalName;
            // Only the element's local name is looked up, in Android.Widget, and an unknown name
            // becomes a plain ViewGroup; Android's inflater throws InflateException for a class it
            // cannot find.
            var viewType = typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(ViewGroup);
            var view = (View)Activator.CreateInstance(viewType, context);
            var id = (string)e.Attribute(android + "id");
            if (id != null)
                view.Id = Android.App.ResourceTable.Id(resource, "Id", id.Substring(id.IndexOf('/') + 1));
            if (view is Android.Widget.TextView text && e.Attribute(android + "text") is XAttribute t)
                text.Text = t.Value;
            foreach (var child in e.Elements())
                ((ViewGroup)view).AddView(Build(child, resource));
            return view;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();
        // Whether the soft keyboard is up; a view that takes focus for typing raises it.
        public bool IsSoftInputShown { get; set; }
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            var wasShown = IsSoftInputShown;
            IsSoftInputShown = false;
            return wasShown;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;
    using Android.Text;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
        public InputTypes InputType { get; set; }
        public bool SelectAllOnFocus { get; private set; }
        public void SetRawInputType(InputTypes type) => InputType = type;
        public void SetSelectAllOnFocus(bool selectAllOnFocus) => SelectAllOnFocus = selectAllOnFocus;
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }
    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }
    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }

    public interface IListAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
    }

    public class ArrayAdapter : Java.Lang.Object, IListAdapter
    {
        readonly IList objects;
        public ArrayAdapter(Context context, int textViewResourceId, IList objects) { this.objects = objects; }
        public int Count => objects.Count;
        public Java.Lang.Object GetItem(int position) => objects[position] as Java.Lang.Object ?? new JavaValue(objects[position]);
        sealed class JavaValue : Java.Lang.Object { public JavaValue(object v) : base(v) { } }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        public IListAdapter Adapter { get; set; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public Java.Lang.Object GetItemAtPosition(int position) => Adapter?.GetItem(position);

        // The user taps a row.
        public bool PerformItemClick(int position)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, null, position, position));
            return ItemClick != null;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public int ScrolledToPosition { get; private set; } = -1;
        public void SmoothScrollToPosition(int position) => ScrolledToPosition = position;
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Widget.FrameLayout
    {
        public WebView(Context context) : base(context) { }
        public string Url { get; private set; }
        public string Data { get; private set; }
        public void LoadUrl(string url) { Url = url; Data = null; }
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Url = baseUrl; Data = data; }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity { }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatButton : Android.Widget.Button { public AppCompatButton(Context context) : base(context) { } }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : Android.Widget.FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        /// <summary>
        /// Jumps straight to the position and raises ScrollChange at once; the real
        /// NestedScrollView animates there and clamps to the scrollable range.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
    }
}

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        public global::Android.Views.View View { get; private set; }
        public virtual global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnDestroy() { }
        // What the fragment manager does when the fragment is shown.
        public global::Android.Views.View CreateView(Context context) => View = OnCreateView(global::Android.Views.LayoutInflater.FromContext(context), null, null);
    }
}

namespace AndroidX.Browser.CustomTabs
{
    /// <summary>A browser tab: a user who follows the page's redirects, as one who signs in would, until the
    /// page hands a link to an app (a scheme other than http/https); that link is started as an intent.</summary>
    public class CustomTabsIntent : Java.Lang.Object
    {
        // The pages the tab showed, last first.
        public static readonly List<string> Visited = new List<string>();

        public void LaunchUrl(Context context, global::Android.Net.Uri url)
        {
            // Unlike a real Custom Tab, nothing is shown: the URL is fetched on a worker thread,
            // redirects are followed one by one for at most 20 hops, and cookies last only for
            // this call's client.
            System.Threading.Tasks.Task.Run(async () =>
            {
                var next = url.ToString();
                using (var client = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { AllowAutoRedirect = false, UseCookies = true }))
                {
                    for (int i = 0; i < 20 && (next.StartsWith("http://") || next.StartsWith("https://")); i++)
                    {
                        lock (Visited)
                            Visited.Insert(0, next);
                        using (var response = await client.GetAsync(next))
                        {
                            var location = response.Headers.Location;
                            if (location == null)
                                return; // a page with nothing to follow: the user stays on it
                            next = location.IsAbsoluteUri ? location.OriginalString : new Uri(new Uri(next), location).ToString();
                        }
                    }
                }
                if (!next.StartsWith("http"))
                    global::Android.OS.MainLooper.Post(() => context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(next))));
            });
        }

        public class Builder : Java.Lang.Object
        {
            public CustomTabsIntent Build() => new CustomTabsIntent();
        }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    /// <summary>The tab bar: each tab (a menu item id) may carry a badge.</summary>
    public class BottomNavigationView : global::Android.Widget.FrameLayout
    {
        readonly Dictionary<int, global::Google.Android.Material.Badge.BadgeDrawable> badges = new Dictionary<int, global::Google.Android.Material.Badge.BadgeDrawable>();
        public BottomNavigationView(Context context) : base(context) { }
        public global::Google.Android.Material.Badge.BadgeDrawable GetBadge(int menuItemId) => badges.TryGetValue(menuItemId, out var badge) ? badge : null;
        public global::Google.Android.Material.Badge.BadgeDrawable GetOrCreateBadge(int menuItemId)
            => GetBadge(menuItemId) ?? (badges[menuItemId] = new global::Google.Android.Material.Badge.BadgeDrawable());
        public void RemoveBadge(int menuItemId) => badges.Remove(menuItemId);
    }
}

namespace Google.Android.Material.Badge
{
    /// <summary>A tab's badge: its text and colours.</summary>
    public class BadgeDrawable : global::Android.Graphics.Drawables.Drawable
    {
        public string Text { get; set; }
        public int BackgroundColor { get; set; }
        public int BadgeTextColor { get; set; }
    }
}

namespace Android
{
    // Android's own resources (android.R).
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
        }
    }
}
