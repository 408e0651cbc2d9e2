/*
 * A ScrollView that carries four bindable inset values and forwards programmatic scroll requests
 * as an event. ScrollTo does not scroll the view itself. It packages the target coordinates and
 * animation flag into ScrollToEventArgs and raises ScrolledTo, and a subscribed handler carries
 * out the scroll.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    public class CustomScrollView : ScrollView
    {
        /// <summary>
        /// All four insets default to 0 and are one-way, so bound sources push values in but the
        /// view never writes back.
        /// </summary>
        public static readonly BindableProperty TopInsetProperty = BindableProperty.Create(nameof(TopInset), typeof(double), typeof(CustomScrollView), 0d, BindingMode.OneWay);
        public static readonly BindableProperty BottomInsetProperty = BindableProperty.Create(nameof(BottomInset), typeof(double), typeof(CustomScrollView), 0d, BindingMode.OneWay);
        public static readonly BindableProperty LeftInsetProperty = BindableProperty.Create(nameof(LeftInset), typeof(double), typeof(CustomScrollView), 0d, BindingMode.OneWay);
        public static readonly BindableProperty RightInsetProperty = BindableProperty.Create(nameof(RightInset), typeof(double), typeof(CustomScrollView), 0d, BindingMode.OneWay);

        public double TopInset
        {
            get => (double)GetValue(TopInsetProperty);
            set => SetValue(TopInsetProperty, value);
        }

        public double BottomInset
        {
            get => (double)GetValue(BottomInsetProperty);
            set => SetValue(BottomInsetProperty, value);
        }

        public double LeftInset
        {
            get => (double)GetValue(LeftInsetProperty);
            set => SetValue(LeftInsetProperty, value);
        }

        public double RightInset
        {
            get => (double)GetValue(RightInsetProperty);
            set => SetValue(RightInsetProperty, value);
        }

        public event System.EventHandler<ScrollToEventArgs> ScrolledTo;
        /// <summary>
        /// With no subscriber to ScrolledTo, this call does nothing.
        /// </summary>
        public void ScrollTo(double x, double y, bool animated)
        {
            // An ObjectDisposedException thrown from a handler is swallowed, so a request reaching
            // a disposed view is dropped silently. Any other exception still propagates to the
            // caller.
            try
            {
                ScrolledTo?.Invoke(this, new ScrollToEventArgs
                {
                    X = x,
                    Y = y,
                    Animated = animated,
                });
            }
            catch (System.ObjectDisposedException)
            {
            }
        }
    }
}
