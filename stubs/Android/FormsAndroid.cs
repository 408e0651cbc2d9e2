// Stands in for Xamarin.Forms.Platform.Android (Forms.Init, FormsAppCompatActivity, the renderers' base classes,
// the Shell renderer and ExportRendererAttribute). Forms.Init gives Xamarin.Forms a headless platform: the main
// thread is Android.OS.MainLooper (pumped by the host), timers and the animation ticker run through it, and the
// screen is the stand-in phone's. Renderers keep their native views in memory; nothing is drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            MainLooper.Bind();
            Context = activity;
            var services = new PlatformServices();
            Device.PlatformServices = services;
            Device.PlatformInvalidator = services;
            Device.Info = new PhoneInfo(activity.Resources.DisplayMetrics);
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            if (!IsInitialized)
            {
                DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportImageSourceHandlerAttribute), typeof(ExportFontAttribute) });
                PageDialog.Subscribe();
            }
            IsInitialized = true;
        }

        sealed class PhoneInfo : DeviceInfo
        {
            readonly global::Android.Util.DisplayMetrics metrics;
            public PhoneInfo(global::Android.Util.DisplayMetrics metrics) { this.metrics = metrics; }
            public override Size PixelScreenSize => new Size(metrics.WidthPixels, metrics.HeightPixels);
            public override Size ScaledScreenSize => new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
            public override double ScalingFactor => metrics.Density;
        }

        sealed class ResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// Gives an empty dictionary in this stub. The platform's provider fills it with the
            /// Device.Styles entries (body, title, subtitle, caption and list item styles), so any
            /// style looked up by one of those keys is missing here.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        sealed class LooperTicker : Ticker
        {
            bool enabled;
            protected override void EnableTimer()
            {
                if (!enabled)
                    Next();
                enabled = true;
            }
            protected override void DisableTimer() => enabled = false;
            void Next() => MainLooper.PostDelayed(() => { if (enabled) { SendSignals(); Next(); } }, TimeSpan.FromMilliseconds(16));
        }

        sealed class PlatformServices : IPlatformServices, IPlatformInvalidate
        {
            static readonly HttpClient http = new HttpClient();
            public bool IsInvokeRequired => !MainLooper.IsMainThread;
            /// <summary>
            /// Always Light in this stub. On Android the platform reads the night-mode bits of the
            /// configuration's UiMode and reports Dark, Light or Unspecified to match.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => MainLooper.Post(action);
            public Ticker CreateTicker() => new LooperTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
            public string GetHash(string input) => Hex(SHA256.Create(), input);
            public string GetMD5Hash(string input) => Hex(MD5.Create(), input);
            static string Hex(HashAlgorithm h, string input) { using (h) return string.Concat(h.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2"))); }

            // Android's sizes in sp.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return useOldSizes ? 18 : 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Title: return 24;
                    default: return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new AppFiles();

            public void OpenUriAction(Uri uri)
                => Context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())).AddFlags(ActivityFlags.NewTask));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                void Tick() { if (callback()) MainLooper.PostDelayed(Tick, interval); }
                MainLooper.PostDelayed(Tick, interval);
            }

            public void QuitApplication()
            {
                foreach (var a in global::Android.App.ActivityManager.Stack.ToArray())
                    a.Finish();
            }

            // Text takes about half its font size per character, wrapping at the width given.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Entry)?.Placeholder;
                var fontSize = (view as Label)?.FontSize ?? (view as Button)?.FontSize ?? (view as Entry)?.FontSize ?? 14;
                // A view with no text, or one that is not a Label, Button or Entry, gets 40 by 40.
                // That size is clamped to the constraints, so a 30-wide limit gives 30 by 40.
                if (text == null)
                    return new SizeRequest(new Size(Math.Min(widthConstraint, 40), Math.Min(heightConstraint, 40)));
                // In this stub the size is estimated from the text alone, whereas the platform
                // asks the element's renderer to measure its native view. The text is the Label's,
                // Button's or Entry's Text, and falls back to the Entry's Placeholder. For
                // example, "Hello" at font size 14 is 5 × 14 × 0.5 = 35 wide. With no width limit
                // that gives 35 by 18.2 (one line at 1.3 × 14). With a width limit of 20 it takes
                // ceil(35 / 20) = 2 lines, so 20 by 36.4.
                var width = text.Length * fontSize * 0.5;
                var lines = double.IsInfinity(widthConstraint) || width <= widthConstraint ? 1 : Math.Ceiling(width / widthConstraint);
                return new SizeRequest(new Size(Math.Min(width, widthConstraint), lines * fontSize * 1.3));
            }

            /// <summary>
            /// Does nothing in this stub. On the platform the call invalidates the element's native
            /// view so that it is measured again; here a change that should force a new measure has
            /// no effect until the page is laid out again.
            /// </summary>
            public void Invalidate(VisualElement visualElement) { }
        }

        // The app's private files folder.
        sealed class AppFiles : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Brasavia", "files");
            static string Full(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals) { }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportImageSourceHandlerAttribute : HandlerAttribute
    {
        public ExportImageSourceHandlerAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
            => new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement) { }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        /// <summary>Creates the renderer registered for the element (ExportRenderer), with the element set.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context)
                ?? (element is Shell ? new ShellRenderer(context) : null);
            renderer?.SetElement(element);
            // As the platform's Renderer property does: an element with a renderer is platform-enabled (its alerts are shown).
            element.IsPlatformEnabled = renderer != null;
            SetRenderer(element, renderer);
            return renderer;
        }

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Page, object> shown = new System.Runtime.CompilerServices.ConditionalWeakTable<Page, object>();

        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);
        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        /// <summary>As the renderers' packagers do for a shown page: each view the page holds, and each view added to it
        /// later, gets its registered renderer (views with none registered get none). Pages within it get theirs when shown.</summary>
        internal static void RenderViews(Page page, Context context)
        {
            if (!shown.TryGetValue(page, out _))
            {
                shown.Add(page, null);
                page.DescendantAdded += (s, e) => { if (PageOf(e.Element) == page) RenderViews(page, e.Element, context); };
            }
            RenderViews(page, page, context);
        }

        static void RenderViews(Page page, Element element, Context context)
        {
            if (element is Page && element != page)
                return;
            if (element is VisualElement view && !(element is Page) && GetRenderer(view) == null)
            {
                CreateRendererWithContext(view, context);
                // On a device a view with no renderer of the head's gets a stock one: every view of a shown page is on
                // the platform, so the page lays them out.
                view.IsPlatformEnabled = true;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                RenderViews(page, child, context);
        }

        static Page PageOf(Element element)
        {
            while (element != null && !(element is Page))
                element = element.Parent;
            return (Page)element;
        }
    }

    public class FormsViewGroup : global::Android.Views.ViewGroup
    {
        public FormsViewGroup(Context context) : base(context) { }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }
        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public AView View => this;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnElementPropertyChanged;
                old.BatchCommitted -= OnElementLaidOut;
            }
            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += OnElementPropertyChanged;
                Element.BatchCommitted += OnElementLaidOut;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        // As the platform's tracker does: the native view takes the element's bounds, in px.
        void OnElementLaidOut(object sender, EventArg<VisualElement> e)
        {
            var density = Context.Resources.DisplayMetrics.Density;
            var bounds = Element.Bounds;
            Layout((int)(bounds.X * density), (int)(bounds.Y * density), (int)(bounds.Right * density), (int)(bounds.Bottom * density));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }
        public TNativeView Control { get; private set; }
        protected virtual TNativeView CreateNativeControl() => (TNativeView)Activator.CreateInstance(typeof(TNativeView), Context);
        protected void SetNativeControl(TNativeView control) { Control = control; AddView(control); }
        // The control fills the renderer.
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => Control?.Layout(0, 0, r - l, b - t);

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (Control == null && e.NewElement != null)
                SetNativeControl(CreateNativeControl());
        }
    }

    public class FormsEditText : global::Android.Widget.EditText { public FormsEditText(Context context) : base(context) { } }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Text = e.NewElement.Text;
        }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Text = e.NewElement.Text;
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(Context context) : base(context) { }
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(Context context) : base(context) { }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context) { }
        public void LoadHtml(string html, string baseUrl) => Control.LoadDataWithBaseURL(baseUrl ?? "file:///android_asset/", html, "text/html", "UTF-8", null);
        public void LoadUrl(string url) => Control.LoadUrl(url);
    }

    public class ScrollViewRenderer : AndroidX.Core.Widget.NestedScrollView, IVisualElementRenderer
    {
        public ScrollViewRenderer(Context context) : base(context) { }
        public VisualElement Element { get; private set; }
        public AView View => this;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new VisualElementChangedEventArgs(old, element));
        }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) { }
    }

    // ---- Shell ----

    public interface IShellContext
    {
        Context AndroidContext { get; }
        Shell Shell { get; }
        IShellItemRenderer CreateShellItemRenderer(ShellItem shellItem);
        IShellBottomNavViewAppearanceTracker CreateBottomNavViewAppearanceTracker(ShellItem shellItem);
    }

    public interface IShellItemRenderer : IDisposable
    {
        AndroidX.Fragment.App.Fragment Fragment { get; }
        ShellItem ShellItem { get; set; }
        event EventHandler Destroyed;
    }

    public interface IShellBottomNavViewAppearanceTracker : IDisposable
    {
        void SetAppearance(Google.Android.Material.BottomNavigation.BottomNavigationView bottomView, IShellAppearanceElement appearance);
        void ResetAppearance(Google.Android.Material.BottomNavigation.BottomNavigationView bottomView);
    }

    public class ShellBottomNavViewAppearanceTracker : IShellBottomNavViewAppearanceTracker
    {
        public ShellBottomNavViewAppearanceTracker(IShellContext shellContext, ShellItem shellItem) { }
        /// <summary>
        /// In this stub only the bar's background is set, and a default tab bar colour becomes
        /// white. The platform's tracker also applies the appearance's foreground, unselected and
        /// title colours to the bar's item text and icon tints.
        /// </summary>
        public virtual void SetAppearance(Google.Android.Material.BottomNavigation.BottomNavigationView bottomView, IShellAppearanceElement appearance)
            => SetBackgroundColor(bottomView, appearance.EffectiveTabBarBackgroundColor.IsDefault ? Color.White : appearance.EffectiveTabBarBackgroundColor);
        /// <summary>
        /// Resetting here only puts the background back to white, matching the narrower
        /// SetAppearance above. Item text and icon colours are never touched by this stub.
        /// </summary>
        public virtual void ResetAppearance(Google.Android.Material.BottomNavigation.BottomNavigationView bottomView) => SetBackgroundColor(bottomView, Color.White);
        protected virtual void SetBackgroundColor(Google.Android.Material.BottomNavigation.BottomNavigationView bottomView, Color color) => bottomView.SetBackgroundColor(color.ToAndroid());
        public void Dispose() { }
    }

    /// <summary>A Shell item's fragment: a content area above a 56 dp bottom navigation bar whose colours follow
    /// the Shell's appearance.</summary>
    public class ShellItemRenderer : AndroidX.Fragment.App.Fragment, IShellItemRenderer, IAppearanceObserver
    {
        IShellBottomNavViewAppearanceTracker tracker;
        global::Google.Android.Material.BottomNavigation.BottomNavigationView bottomView;

        public ShellItemRenderer(IShellContext shellContext) { ShellContext = shellContext; }
        protected IShellContext ShellContext { get; }
        public AndroidX.Fragment.App.Fragment Fragment => this;
        public ShellItem ShellItem { get; set; }
        public event EventHandler Destroyed;

        public override AView OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            var context = ShellContext.AndroidContext;
            var layout = new global::Android.Widget.LinearLayout(context);
            layout.AddView(new global::Android.Widget.FrameLayout(context));
            bottomView = new global::Google.Android.Material.BottomNavigation.BottomNavigationView(context);
            layout.AddView(bottomView);
            bottomView.Post(() => bottomView.Height = (int)Math.Round(56 * context.Resources.DisplayMetrics.Density));
            tracker = ShellContext.CreateBottomNavViewAppearanceTracker(ShellItem);
            ((IShellController)ShellContext.Shell).AddAppearanceObserver(this, ShellItem);
            return layout;
        }

        void IAppearanceObserver.OnAppearanceChanged(ShellAppearance appearance)
        {
            if (appearance == null)
                tracker.ResetAppearance(bottomView);
            else
                tracker.SetAppearance(bottomView, appearance);
        }

        public override void OnDestroy()
        {
            ((IShellController)ShellContext.Shell).RemoveAppearanceObserver(this);
            Destroyed?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing) => OnDestroy();
    }

    /// <summary>The Shell's renderer: shows the current item's fragment and, as the fragments' views are made,
    /// creates the current content's page and lays it out on the screen.</summary>
    public class ShellRenderer : Java.Lang.Object, IShellContext, IVisualElementRenderer
    {
        IShellItemRenderer current;
        readonly global::Android.Views.ViewGroup root;

        public ShellRenderer(Context context) { AndroidContext = context; root = new global::Android.Widget.FrameLayout(context); }
        public Context AndroidContext { get; }
        public Shell Shell { get; private set; }
        public VisualElement Element => Shell;
        public AView View => root;

        public void SetElement(VisualElement element)
        {
            Shell = (Shell)element;
            Shell.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Shell.CurrentItem)) SwitchFragment(); };
            Shell.Navigated += (s, e) => ShowContent();
            SwitchFragment();
        }

        // The fragments' views are made once the activity has started, as the fragment manager does.
        internal void SwitchFragment()
        {
            var item = Shell.CurrentItem;
            if (item == null || current?.ShellItem == item || (AndroidContext as FormsAppCompatActivity)?.Started == false)
                return;
            current?.Dispose();
            current = CreateShellItemRenderer(item);
            current.ShellItem = item;
            // A tab switched to gets its page made, as the bottom navigation shows the tab's fragment.
            item.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(ShellItem.CurrentItem) && Shell.CurrentItem == item) ShowContent(); };
            root.RemoveAllViews();
            root.AddView(current.Fragment.CreateView(AndroidContext));
            ShowContent();
        }

        void ShowContent()
        {
            var content = Shell.CurrentItem?.CurrentItem?.CurrentItem;
            if (content != null)
                FormsAppCompatActivity.LayOut(((IShellContentController)content).GetOrCreateContent(), AndroidContext);
            if (Shell.CurrentPage != null)
                FormsAppCompatActivity.LayOut(Shell.CurrentPage, AndroidContext);
        }

        protected virtual IShellItemRenderer CreateShellItemRenderer(ShellItem shellItem) => new ShellItemRenderer(this);
        protected virtual IShellBottomNavViewAppearanceTracker CreateBottomNavViewAppearanceTracker(ShellItem shellItem) => new ShellBottomNavViewAppearanceTracker(this, shellItem);
        IShellItemRenderer IShellContext.CreateShellItemRenderer(ShellItem shellItem) => CreateShellItemRenderer(shellItem);
        IShellBottomNavViewAppearanceTracker IShellContext.CreateBottomNavViewAppearanceTracker(ShellItem shellItem) => CreateBottomNavViewAppearanceTracker(shellItem);
    }

    /// <summary>
    /// The activity that hosts Xamarin.Forms: LoadApplication makes the app current and renders its main page,
    /// and the activity's lifecycle drives the app's (start, sleep, resume). The main page appears at the first resume.
    /// </summary>
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        enum State { None, Create, Start, Resume, Pause, Stop, Destroy }
        State previous, state;
        bool created;
        Xamarin.Forms.Application application;
        Page shownPage;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }
        public AView Toolbar { get; private set; }
        public IVisualElementRenderer Renderer { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            created = true;
            base.OnCreate(savedInstanceState);
            if (ToolbarResource != 0)
                Toolbar = global::Android.Views.LayoutInflater.FromContext(this).Inflate(ToolbarResource, null);
            Xamarin.Forms.Application.ClearCurrent();
            SetState(State.Create);
        }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            if (!created)
                throw new InvalidOperationException("Activity OnCreate was not called prior to loading the application. Did you forget a base.OnCreate call?");
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before LoadApplication.");
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.SetCurrentApplication(application);
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage)) SetMainPage(); };
            SetMainPage();
        }

        void SetMainPage()
        {
            var page = application.MainPage;
            if (page == null || Renderer?.Element == page)
                return;
            Renderer = Platform.CreateRendererWithContext(page, this);
            LayOut(page, this);
            if (state == State.Resume)
                ShowPage();
        }

        void ShowPage()
        {
            var page = application?.MainPage;
            if (page == null || page == shownPage)
                return;
            shownPage?.SendDisappearing();
            shownPage = page;
            page.SendAppearing();
        }

        // The page fills the screen below the status bar; its views are drawn by their renderers.
        internal static void LayOut(Page page, Context context)
        {
            var size = Device.Info.ScaledScreenSize;
            // A rendered page is on the platform: its alerts and action sheets are sent, not kept pending.
            page.IsPlatformEnabled = true;
            Platform.RenderViews(page, context);
            page.Layout(new Rectangle(0, 0, size.Width, size.Height));
        }

        internal bool Started => state >= State.Start && state <= State.Pause;

        protected override void OnStart() { base.OnStart(); SetState(State.Start); }
        protected override void OnResume() { base.OnResume(); SetState(State.Resume); }
        protected override void OnPause() { base.OnPause(); SetState(State.Pause); }
        protected override void OnStop() { base.OnStop(); SetState(State.Stop); }
        protected override void OnDestroy() { base.OnDestroy(); SetState(State.Destroy); }

        void SetState(State next)
        {
            previous = state;
            state = next;
            if (state == State.Start)
                (Renderer as ShellRenderer)?.SwitchFragment();
            if (application == null)
                return;
            if (previous == State.Create && state == State.Start)
                application.SendStart();
            else if (previous == State.Stop && state == State.Start)
                application.SendResume();
            else if (previous == State.Pause && state == State.Stop)
                application.SendSleep();
            if (state == State.Resume)
                ShowPage();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// An alert, action sheet or prompt that a platform-enabled page asks for (DisplayAlert, DisplayActionSheet, DisplayPromptAsync),
    /// shown as a dialog as the platform's popup manager does. The user types into Text (prompts) and taps a button
    /// with Choose; back (Cancel) answers as the cancel button.
    /// </summary>
    public sealed class PageDialog : global::Android.App.Dialog, global::Android.Content.IDialogInterfaceOnCancelListener
    {
        readonly Action<string> answer;

        PageDialog(string title, string message, string cancel, IEnumerable<string> buttons, string text, Action<string> answer) : base(Forms.Context)
        {
            Title = title;
            Message = message;
            CancelText = cancel;
            Buttons = buttons.Where(b => b != null).ToList();
            Text = text;
            this.answer = answer;
            SetOnCancelListener(this);
            Show();
        }

        public string Title { get; }
        public string Message { get; }
        public string CancelText { get; }
        public IReadOnlyList<string> Buttons { get; }
        /// <summary>The prompt's entry (null for alerts and action sheets).</summary>
        public string Text { get; set; }

        public void Choose(string button)
        {
            if (!Buttons.Contains(button))
                throw new ArgumentException("no such button: " + button);
            Dismiss();
            answer(button);
        }

        void global::Android.Content.IDialogInterfaceOnCancelListener.OnCancel(global::Android.Content.IDialogInterface dialog) => answer(CancelText);

        // MessagingCenter holds subscribers weakly: this one lives as long as the process.
        static readonly object subscriber = new object();

        internal static void Subscribe()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, a) =>
                new PageDialog(a.Title, a.Message, a.Cancel, new[] { a.Accept, a.Cancel }, null, b => a.SetResult(b != null && b == a.Accept)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) =>
                new PageDialog(a.Title, null, a.Cancel, (a.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { a.Destruction, a.Cancel }), null, b => a.SetResult(b)));
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (p, a) =>
            {
                PageDialog d = null;
                d = new PageDialog(a.Title, a.Message, a.Cancel, new[] { a.Accept, a.Cancel }, a.InitialValue ?? string.Empty, b => a.SetResult(b == a.Accept ? d.Text : null));
            });
        }
    }
}

namespace Xamarin.Forms.Platform.Android.FastRenderers
{
    public class ButtonRenderer : AndroidX.AppCompat.Widget.AppCompatButton, IVisualElementRenderer, global::Android.Views.View.IOnTouchListener
    {
        public ButtonRenderer(Context context) : base(context) { SetOnTouchListener(this); }
        protected Button Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public AView View => this;
        public void SetElement(VisualElement element) { Element = (Button)element; Text = Element?.Text; }
        bool global::Android.Views.View.IOnTouchListener.OnTouch(AView v, global::Android.Views.MotionEvent e) => false;
    }
}
