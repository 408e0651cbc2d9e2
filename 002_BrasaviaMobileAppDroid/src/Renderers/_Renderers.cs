/*
 * Android renderers that adjust how shared Xamarin.Forms controls look and behave, registered
 * through the ExportRenderer attributes above. Most of the work happens in OnElementChanged, when
 * a Forms element is attached to a native view. There the code strips the native background from
 * text fields and pickers, connects ScrolledTo events to native smooth scrolling, and sends web
 * view scroll offsets back to the element. The two gradient renderers paint a vertical gradient in
 * DispatchDraw before drawing their children. Other renderers turn label text through HTML, log
 * ObjectDisposedException from the media element, and report press and release on button touches;
 * failures go to ViewModelLocator.Logger.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Search;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(CustomEntry), typeof(Brasavia.Mobile.App.Droid.Renderers.CustomEntryRenderer))]
[assembly: ExportRenderer(typeof(CustomListView), typeof(Brasavia.Mobile.App.Droid.Renderers.CustomListViewRenderer))]
[assembly: ExportRenderer(typeof(CustomPicker), typeof(Brasavia.Mobile.App.Droid.Renderers.CustomPickerRenderer))]
[assembly: ExportRenderer(typeof(CustomScrollView), typeof(Brasavia.Mobile.App.Droid.Renderers.CustomScrollViewRenderer))]
[assembly: ExportRenderer(typeof(CustomWebView), typeof(Brasavia.Mobile.App.Droid.Renderers.CustomWebViewRenderer))]
[assembly: ExportRenderer(typeof(GradientControl), typeof(Brasavia.Mobile.App.Droid.Renderers.GradientControlRenderer))]
[assembly: ExportRenderer(typeof(HtmlLabelControl), typeof(Brasavia.Mobile.App.Droid.Renderers.HtmlLabelControlRenderer))]
[assembly: ExportRenderer(typeof(MediaElement), typeof(Brasavia.Mobile.App.Droid.Renderers.CustomMediaElementRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.Button), typeof(Brasavia.Mobile.App.Droid.Renderers.ButtonRenderer))]
[assembly: ExportRenderer(typeof(CustomGradientView), typeof(Brasavia.Mobile.App.Droid.Renderers.CustomGradientViewRenderer))]

namespace Brasavia.Mobile.App.Droid.Renderers
{
    /// <summary>
    /// Preserve with AllMembers keeps the linker from removing members that are reached only
    /// through the renderer registration.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class CustomEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Holds the binding context only if it implements ISupportSuggestions; it is set only
        /// while still null, so a later BindingContext change does not replace it.
        /// </summary>
        private ISupportSuggestions _viewModel;

        public CustomEntryRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                if (Control != null)
                {
                    // Zero padding plus a GradientDrawable with a zero-width transparent stroke
                    // replaces the native background, so the entry draws with no underline or
                    // border.
                    Control.SetPadding(0, 0, 0, 0);
                    var background = new GradientDrawable();
                    background.SetStroke(0, Android.Graphics.Color.Transparent);
                    Control.SetBackground(background);

                }
            }

            if (_viewModel is null)
            {
                _viewModel = Element?.BindingContext as ISupportSuggestions;
            }

            if (e.NewElement != null)
            {
                // Order matters: the numeric branch below assigns InputType as a whole, which
                // replaces the no-suggestions flag set here.
                Control.SetRawInputType(InputTypes.TextFlagNoSuggestions);

                if (Element is CustomEntry customEntry)
                {
                    if (customEntry.SelectAllOnFocus)
                    {
                        Control.SetSelectAllOnFocus(true);
                    }

                    if (customEntry.Keyboard == Keyboard.Numeric)
                    {
                        // Class number with the decimal flag lets the user type a fractional
                        // number such as 3.5, not only whole numbers.
                        Control.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                    }
                }
            }
        }
    }

    [Android.Runtime.Preserve(AllMembers = true)]
    public class CustomListViewRenderer : ListViewRenderer
    {
        public CustomListViewRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                if (Element is CustomListView listview)
                {
                    // Subscribing lets code that calls ScrolledTo on the Forms list move the
                    // native list.
                    listview.ScrolledTo += OnScrolledTo;
                }
            }

            if (e.OldElement != null)
            {
                if (Element is CustomListView listview)
                {
                    listview.ScrolledTo -= OnScrolledTo;
                }
            }
        }

        private void OnScrolledTo(object sender, ScrollToEventArgs args)
        {
            // The event can still arrive after the native list is gone, so it returns without
            // scrolling.
            if (Control == null) { return; }

            // Y is used as an adapter position and is truncated, so Y = 7.9 scrolls to row 7.
            Control.SmoothScrollToPosition((int)args.Y);
        }
    }

    [Android.Runtime.Preserve(AllMembers = true)]
    public class CustomPickerRenderer : PickerRenderer
    {
        public CustomPickerRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                if (Control != null)
                {
                    // Same background removal as the entry renderer: no padding and an invisible
                    // stroke, so no native underline.
                    Control.SetPadding(0, 0, 0, 0);
                    var background = new GradientDrawable();
                    background.SetStroke(0, Android.Graphics.Color.Transparent);
                    Control.SetBackground(background);
                }
            }
        }
    }

    [Android.Runtime.Preserve(AllMembers = true)]
    public class CustomScrollViewRenderer : ScrollViewRenderer
    {
        public CustomScrollViewRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                if (Element is CustomScrollView scrollView)
                {
                    // Forwards ScrolledTo requests from the Forms scroll view to this native view.
                    scrollView.ScrolledTo += OnScrolledTo;
                }
            }

            if (e.OldElement != null)
            {
                if (Element is CustomScrollView scrollView)
                {
                    scrollView.ScrolledTo -= OnScrolledTo;
                }
            }
        }

        private void OnScrolledTo(object sender, ScrollToEventArgs args)
        {
            // Coordinates are truncated and passed to the native call as pixels, with no density
            // conversion, so (0, 120.6) scrolls to (0, 120).
            SmoothScrollTo((int)args.X, (int)args.Y);
        }
    }

    public class CustomWebViewRenderer : WebViewRenderer
    {
        private readonly Android.Content.Context _context;
        private readonly float _density;

        public CustomWebViewRenderer(Context context) : base(context)
        {
            _context = context;
            // The cast requires the context to be an Activity. Density turns native pixels into
            // Forms units; a density of 2.75 maps 550 px to 200.
            _density = ((Android.App.Activity)context).Resources.DisplayMetrics.Density;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            try
            {
                base.OnElementChanged(e);

                // A transparent background lets the page content behind the web view show through.
                Control?.SetBackgroundColor(Android.Graphics.Color.Transparent);

                if (e.OldElement is CustomWebView oldWebView)
                {
                    // Unhooks the scroll handler from the outgoing element before the new one is
                    // hooked below.
                    Control.ScrollChange -= ScrollView_Scrolled;
                }

                if (e.NewElement is CustomWebView newWebView)
                {
                    Control.ScrollChange += ScrollView_Scrolled;

                    // Content is loaded only when the native view has no URL yet or still shows
                    // the same URL; if it has moved to another page, nothing is reloaded.
                    if (Control.Url is null || Control.Url == newWebView.Url)
                    {
                        if (!string.IsNullOrWhiteSpace(newWebView.Url))
                        {
                            // Html takes priority, with Url as its base URL for relative links.
                            // Both branches need a non-blank Url.
                            if (!string.IsNullOrWhiteSpace(newWebView.Html))
                            {
                                LoadHtml(newWebView.Html, newWebView.Url);
                            }
                            else
                            {
                                LoadUrl(newWebView.Url);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure during setup is logged and not rethrown, so the page keeps running
                // without this renderer's changes.
                ViewModelLocator.Logger.TrackError(ex, false);
            }

        }

        private void ScrollView_Scrolled(object sender, View.ScrollChangeEventArgs e)
        {
            try
            {
                ((CustomWebView)Element).ScrollY = e.ScrollY / _density;
            }
            catch (NullReferenceException ex)
            {
                ViewModelLocator.Logger.TrackError(ex, false);
            }
        }
    }

    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class GradientControlRenderer : Xamarin.Forms.Platform.Android.VisualElementRenderer<GradientControl>
    {
        public GradientControlRenderer(Android.Content.Context context)
            : base(context)
        {
        }

        protected override void DispatchDraw(Android.Graphics.Canvas canvas)
        {
            Android.Graphics.Color startColor = Android.Graphics.Color.Transparent;
            Android.Graphics.Color endColor = Android.Graphics.Color.Black;

            // Vertical gradient from transparent at the top to black at the full height; Mirror
            // tiling sets what is drawn beyond that range.
            var gradient = new Android.Graphics.LinearGradient(0, 0, 0, Height, startColor, endColor, Android.Graphics.Shader.TileMode.Mirror);
            var paint = new Android.Graphics.Paint
            {
                Dither = true
            };

            paint.SetShader(gradient);
            // DrawPaint fills the whole canvas first, and base.DispatchDraw then draws the child
            // views on top of the gradient.
            canvas.DrawPaint(paint);
            base.DispatchDraw(canvas);
        }
    }

    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class HtmlLabelControlRenderer : Xamarin.Forms.Platform.Android.LabelRenderer
    {
        public HtmlLabelControlRenderer(Android.Content.Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            if (Control != null && e.NewElement != null)
            {
                if (!string.IsNullOrWhiteSpace(e.NewElement?.Text))
                {
                    // Each color channel, from 0 to 1, is scaled to 0–255 and written as two hex
                    // digits; alpha is left out. R=1, G=0.5, B=0 gives 255, 127, 0, which is
                    // #FF7F00.
                    string hexColor = String.Format("#{0:X2}{1:X2}{2:X2}", (int)(e.NewElement.TextColor.R * 255), (int)(e.NewElement.TextColor.G * 255), (int)(e.NewElement.TextColor.B * 255));
                    string fontFamily = e.NewElement.FontFamily;
                    double fontSize = e.NewElement.FontSize;
                    // Wraps the label text in a span carrying the element's font family, color and
                    // size, so HTML in Text is read within that span.
                    string htmlLabeltext = "<span style=\"font-family: '" + fontFamily + "'; color: " + hexColor + "; font-size: " + fontSize.ToString() + "\">" + e.NewElement.Text + "</span>";
                    // ToString keeps only the characters of the parsed HTML, not its spans, so
                    // tags are removed and entities such as &amp; become &. The result is trimmed
                    // of surrounding whitespace.
                    Control.Text = global::Android.Text.Html.FromHtml(htmlLabeltext, FromHtmlOptions.ModeLegacy).ToString().Trim();
                }
            }
        }
    }

    [Android.Runtime.Preserve(AllMembers = true)]
    public class CustomMediaElementRenderer : MediaElementRenderer
    {
        public CustomMediaElementRenderer(Android.Content.Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<MediaElement> e)
        {
            try
            {
                // Only ObjectDisposedException is caught and logged; any other exception from base
                // setup still propagates.
                base.OnElementChanged(e);

            }
            catch (ObjectDisposedException ex)
            {
                ViewModelLocator.Logger.TrackError(ex, false);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Property changes that reach an already disposed player are logged instead of
                // crashing the app.
                base.OnElementPropertyChanged(sender, e);
            }
            catch (ObjectDisposedException ex)
            {
                ViewModelLocator.Logger.TrackError(ex, false);
            }
        }
    }

    /// <summary>
    /// Registered above for every Xamarin.Forms Button, so this renderer replaces the default one
    /// for all buttons.
    /// </summary>
    public class ButtonRenderer : Xamarin.Forms.Platform.Android.FastRenderers.ButtonRenderer, global::Android.Views.View.IOnTouchListener
    {
        public ButtonRenderer(Context context)
            : base(context)
        {
        }

        bool global::Android.Views.View.IOnTouchListener.OnTouch(View v, MotionEvent e)
        {
            // Down raises the pressed state, and Up or Cancel raises released, so the pressed
            // state ends even when the gesture is cancelled.
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    ((IButtonController)Element)?.SendPressed();
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    ((IButtonController)Element)?.SendReleased();
                    break;
            }

            // Returning false leaves the event unconsumed, so the normal click handling still
            // runs.
            return false;
        }
    }

    public class CustomGradientViewRenderer : VisualElementRenderer<CustomGradientView>
    {
        public CustomGradientViewRenderer(Android.Content.Context context) : base(context)
        {

        }

        protected override void DispatchDraw(Android.Graphics.Canvas canvas)
        {
            // Element.Colors is converted to ARGB ints; with null positions Android spaces the
            // colors evenly, so three colors fall at 0, Height/2 and Height. Android's
            // LinearGradient needs at least two colors.
            var shader = new LinearGradient(
                0f, 0f,
                0f, Height,
                Element.Colors.Select(c => c.ToAndroid().ToArgb()).ToArray(),
                null,
                Shader.TileMode.Mirror);

            var paint = new Paint()
            {
                Dither = true
            };

            paint.SetShader(shader);
            // The gradient fills the whole canvas before base.DispatchDraw draws the children over
            // it.
            canvas.DrawPaint(paint);

            base.DispatchDraw(canvas);
        }
    }
}
