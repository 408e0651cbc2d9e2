/*
 * A content view that stacks a header, an optional static header, an alternate on-top header and a
 * body inside a scroll view, and keeps the header pinned while the user scrolls. Each bindable
 * property does its work in its coerce callback, which returns the value unchanged, so assigning
 * the property pushes content or sizes straight into the named child views. UpdatePaddings turns
 * the cached top height into body padding and header translation, and turns the scroll-bar margin
 * into the scroll view's top margin. OnScrollViewPropertyChanged acts on each ScrollY change. It
 * slides the header with the scroll until the header reaches the top, and when HideHeaderOnScroll
 * is set it also fades the static header and swaps in the on-top header. Reset and
 * ScrollToTopAsync put the scroll position and header state back into known positions.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockedTopControl : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// Coerce callbacks are the ninth argument of BindableProperty.Create, and every property
        /// here uses one as its change hook; no propertyChanged callback is registered.
        /// </summary>
        public static readonly BindableProperty HeaderContentProperty = BindableProperty.Create(
            nameof(HeaderContent),
            typeof(ContentView),
            typeof(LockedTopControl),
            null,
            BindingMode.OneWay,
            null,
            null,
            null,
            HeaderContentCoerceValue);

        public static readonly BindableProperty StaticHeaderContentProperty = BindableProperty.Create(
            nameof(StaticHeaderContent),
            typeof(ContentView),
            typeof(LockedTopControl),
            null,
            BindingMode.OneWay,
            null,
            null,
            null,
            StaticHeaderContentCoerceValue);

        public static readonly BindableProperty OnTopScrollHeaderContentProperty = BindableProperty.Create(
            nameof(OnTopScrollHeaderContent),
            typeof(ContentView),
            typeof(LockedTopControl),
            null,
            BindingMode.OneWay,
            null,
            null,
               null,
            OnTopScrollHeaderContentCoerceValue);

        public static readonly BindableProperty BodyContentProperty = BindableProperty.Create(
            nameof(BodyContent),
            typeof(ContentView),
            typeof(LockedTopControl),
            null,
            BindingMode.OneWay,
            null,
            null,
            null,
            BodyContentCoerceValue);

        /// <summary>
        /// Its coerce callback caches the number in _topHeightValue, which UpdatePaddings, the
        /// scroll handler, Reset and ScrollToTopAsync read instead of calling GetValue.
        /// </summary>
        public static readonly BindableProperty TopHeightProperty = BindableProperty.Create(
            nameof(TopHeight),
            typeof(double),
            typeof(LockedTopControl),
            null,
            BindingMode.OneWay,
            null,
            null,
            null,
            TopHeightCoerceValue);

        public static readonly BindableProperty ScrollBarTopMarginProperty = BindableProperty.Create(
            nameof(ScrollBarTopMargin),
            typeof(double),
            typeof(LockedTopControl),
            null,
            BindingMode.OneWay,
            null,
            null,
            null,
            ScrollBarTopMarginCoerceValue);

        /// <summary>
        /// Gates the static-header fading and the header swap in the scroll handler; the
        /// header-locking translation runs whether or not this is set.
        /// </summary>
        public static readonly BindableProperty HideHeaderOnScrollProperty = BindableProperty.Create(
            nameof(HideHeaderOnScroll),
            typeof(bool),
            typeof(LockedTopControl),
            null,
            BindingMode.OneWay,
            null,
            null,
            null,
            HideHeaderOnScrollCoerceValue);
        #endregion

        #region Properties

        public ContentView HeaderContent
        {
            get { return (ContentView)GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }

        public ContentView StaticHeaderContent
        {
            get { return (ContentView)GetValue(StaticHeaderContentProperty); }
            set { SetValue(StaticHeaderContentProperty, value); }
        }

        public ContentView OnTopScrollHeaderContent
        {
            get { return (ContentView)GetValue(OnTopScrollHeaderContentProperty); }
            set { SetValue(OnTopScrollHeaderContentProperty, value); }
        }

        public ContentView BodyContent
        {
            get { return (ContentView)GetValue(BodyContentProperty); }
            set { SetValue(BodyContentProperty, value); }
        }

        public double TopHeight
        {
            get { return (double)GetValue(TopHeightProperty); }
            set { SetValue(TopHeightProperty, value); }
        }

        public double ScrollBarTopMargin
        {
            get { return (double)GetValue(ScrollBarTopMarginProperty); }
            set { SetValue(ScrollBarTopMarginProperty, value); }
        }

        public bool HideHeaderOnScroll
        {
            get { return (bool)GetValue(HideHeaderOnScrollProperty); }
            set { SetValue(HideHeaderOnScrollProperty, value); }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Milliseconds for the swap between HeaderView and OnTopScrollHeaderView; the static
        /// header fades use a separate 250 ms.
        /// </summary>
        private const uint HeaderFadeDuration = 125;
        /// <summary>
        /// ScrollY from the previous ScrollY event, used to skip header moves smaller than 0.1.
        /// </summary>
        private double _lastScrollValue = 0;
        /// <summary>
        /// Cached TopHeight; 0 counts as unset, so UpdatePaddings leaves padding and translation
        /// alone.
        /// </summary>
        private double _topHeightValue = 0;
        /// <summary>
        /// Cached ScrollBarTopMargin; 0 counts as unset in the same way.
        /// </summary>
        private double _scrollBarMarginTopValue = 0;
        /// <summary>
        /// Records whether the static header was last faded in, so a fade starts only when the
        /// state flips and not on every scroll event.
        /// </summary>
        private bool _staticHeaderVisible = false;
        #endregion

        #region Methods
        private static object ScrollBarTopMarginCoerceValue(BindableObject bindableObject, object value)
        {
            // Values that are not doubles pass through without being cached or applied.
            if (bindableObject is LockedTopControl me && value is double d)
            {
                me._scrollBarMarginTopValue = d;
                me.UpdatePaddings();
            }
            return value;
        }

        private static object HideHeaderOnScrollCoerceValue(BindableObject bindableObject, object value)
        {
            // Only the type check matters here; the bool itself is not read, and the call just
            // reapplies the current paddings.
            if (bindableObject is LockedTopControl me && value is bool d)
            {
                me.UpdatePaddings();
            }
            return value;
        }

        private static object HeaderContentCoerceValue(BindableObject bindableObject, object value)
        {
            // A value that is not a ContentView, such as null, is returned as-is but leaves
            // HeaderView's previous content and visibility in place.
            if (bindableObject is LockedTopControl me && value is ContentView d)
            {
                me.HeaderView.IsVisible = true;
                me.HeaderView.Content = d;
                me.UpdatePaddings();
            }
            return value;
        }

        private static object StaticHeaderContentCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is LockedTopControl me && value is ContentView d)
            {
                // No padding update follows, unlike the header, because the static header does not
                // affect the body offset.
                me.StaticHeaderView.IsVisible = true;
                me.StaticHeaderView.Content = d;
            }
            return value;
        }

        private static object OnTopScrollHeaderContentCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is LockedTopControl me && value is ContentView d)
            {
                // Visibility is left to the scroll handler and Reset, so the content stays hidden
                // until the user scrolls to the top.
                me.OnTopScrollHeaderView.Content = d;
            }
            return value;
        }

        private static object TopHeightCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is LockedTopControl me && value is double d)
            {
                me._topHeightValue = d;
                me.UpdatePaddings();
            }
            return value;
        }

        /// <summary>
        /// Each step is skipped while its cached value is 0, so setting a property back to 0 keeps
        /// the last nonzero margin, padding and translation.
        /// </summary>
        public void UpdatePaddings()
        {
            if (_scrollBarMarginTopValue != 0)
            {
                this.ScrollBarInstance.Margin = new Thickness(0, _scrollBarMarginTopValue, 0, 0);
            }

            if (_topHeightValue != 0)
            {
                // Comparing before assigning avoids re-setting an unchanged Thickness each time
                // another property triggers this method.
                if (BodyView.Padding.Top != _topHeightValue)
                {
                    // The body view appears to be taking more time to properly set than the header itself, so only set padding on it if its a valid value
                    BodyView.Padding = new Thickness(0, _topHeightValue, 0, 0);
                }
                if (HeaderView.TranslationY != _topHeightValue)
                {
                    // The header view can't use padding, or else the end swipe touch to the top can't see the header itself if its still coming into view, since its in front of the header view
                    HeaderView.TranslationY = _topHeightValue;
                }
            }
        }

        private static object BodyContentCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is LockedTopControl me && value is ContentView d)
            {
                me.BodyView.IsVisible = true;
                me.BodyView.Content = d;
            }
            return value;
        }

        public async Task ScrollToTopAsync()
        {
            // Scrolling to Y equal to the top height makes the handler's adjusted offset exactly
            // 0. For example, with a top height of 120, ScrollY becomes 120, the adjusted value
            // becomes 0, and the header locks at TranslationY 0.
            await ScrollBarInstance.ScrollToAsync(0, _topHeightValue, true);
        }

        public void Reset()
        {
            // Reset the header to its default state
            this.OnTopScrollHeaderView.Opacity = 0;
            // Hidden and transparent together, so a later fade-in in the scroll handler starts
            // from 0 opacity.
            this.OnTopScrollHeaderView.IsVisible = false;
            this.StaticHeaderView.Opacity = 1;
            this.HeaderView.TranslationY = _topHeightValue;
            this.HeaderView.Opacity = 1;
            this.HeaderView.IsVisible = true;
            // The scroll is queued on the main thread and not awaited, so Reset returns before the
            // jump to 0. The resulting ScrollY change then runs through the scroll handler with
            // the header already restored.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await ScrollBarInstance.ScrollToAsync(0, 0, false);
            });
        }

        private void OnScrollViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change on the scroll view arrives here; only ScrollY changes are
            // acted on.
            if (e.PropertyName.Equals(ScrollView.ScrollYProperty.PropertyName))
            {
                ScrollView scroller = (ScrollView)sender;
                var currentScrollValue = scroller.ScrollY;
                // The distance still left between the header and the top edge. For example, with a
                // top height of 100 and ScrollY 30, the value is 70 and the header sits 70 down.
                // At ScrollY 100 or more it is 0 or negative and the header locks.
                var adjustedCurrentScroll = this._topHeightValue - currentScrollValue;
                if (this.HeaderView.IsVisible)
                {
                    if (HideHeaderOnScroll)
                    {
                        var heightOfStaticHeader = this.StaticHeaderView.Height;
                        // True only when the scroll content is taller than the viewport plus the
                        // header, meaning the user can scroll far enough to reach the top area.
                        bool extendsPastScreen = scroller.ContentSize.Height > scroller.Height + this.HeaderView.Height;
                        // The static header fades out once the remaining gap is no larger than its
                        // own height. For example, with a static header of 40 and a top height of
                        // 100, ScrollY 60 gives a gap of 40, so it fades out.
                        if (adjustedCurrentScroll <= heightOfStaticHeader)
                        {
                            // Header is hidden
                            // Fade this out only if its already visible
                            if (_staticHeaderVisible && this.StaticHeaderView.Opacity != 0)
                            {
                                // Cancelling first stops an opposite fade still running. FadeTo is
                                // not awaited, so the handler returns at once.
                                this.StaticHeaderView.CancelAnimations();
                                this.StaticHeaderView.FadeTo(0, 250);
                            }
                            _staticHeaderVisible = false;
                        }
                        else
                        {
                            // Header is visible
                            if (!_staticHeaderVisible && this.StaticHeaderView.Opacity != 1)
                            {
                                this.StaticHeaderView.CancelAnimations();
                                // Mirrors the fade-out above, bringing the static header back when
                                // the gap grows past its height again.
                                this.StaticHeaderView.FadeTo(1, 250);
                            }
                            _staticHeaderVisible = true;
                        }
                        if (extendsPastScreen)
                        {
                            // Content extends beyond screen height
                            if (adjustedCurrentScroll <= 0)
                            {
                                // Entered top area, only show top header
                                this.HeaderView.FadeTo(0, HeaderFadeDuration);
                                // Made visible before the fade starts, otherwise the opacity
                                // animation would not be seen.
                                this.OnTopScrollHeaderView.IsVisible = true;
                                this.OnTopScrollHeaderView.FadeTo(1, HeaderFadeDuration);
                            }
                            else if (this.OnTopScrollHeaderView.IsVisible)
                            {
                                // Entered normal area, only show full width header
                                this.HeaderView.FadeTo(1, HeaderFadeDuration);
                                this.OnTopScrollHeaderView.FadeTo(0, HeaderFadeDuration);
                                // The fade-out is not awaited, so this hide takes effect right
                                // away rather than after the 125 ms fade.
                                this.OnTopScrollHeaderView.IsVisible = false;
                            }
                        }
                        else
                        {
                            // When content is too short to reach the top area, the on-top header
                            // is only switched back, never shown.
                            if (this.OnTopScrollHeaderView.IsVisible)
                            {
                                // Entered normal area, only show full width header
                                this.HeaderView.FadeTo(1, HeaderFadeDuration);
                                this.OnTopScrollHeaderView.FadeTo(0, HeaderFadeDuration);
                                this.OnTopScrollHeaderView.IsVisible = false;
                            }
                        }
                    }
                    // Header is lock to the top always

                    if (adjustedCurrentScroll <= 0)
                    {
                        // Lock the view onto the top position once it can't return to its previous position when scrolling
                        this.HeaderView.TranslationY = 0;
                    }
                    else
                    {
                        // Ignores movements of 0.1 or less, so tiny ScrollY jitter does not keep
                        // re-setting the translation.
                        if (Math.Abs(currentScrollValue - _lastScrollValue) > .1)
                        {
                            // Update the view while scrolling smoothly
                            this.HeaderView.TranslationY = adjustedCurrentScroll;
                        }
                    }
                }
                // Updated for every ScrollY event, even while HeaderView is hidden, so the
                // threshold always compares against the latest position.
                _lastScrollValue = currentScrollValue;
            }
        }
        #endregion

        #region Constructors
        public LockedTopControl()
        {
            // Builds the named child views from XAML (HeaderView, BodyView, ScrollBarInstance and
            // the others) that every callback and method above reads and writes.
            InitializeComponent();
        }
        #endregion
    }
}
