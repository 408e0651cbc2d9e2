/*
 * A full-size overlay that shows an activity indicator over a box view and fades itself in or out
 * when IsLoading changes. The colour and box-view opacity handlers push their values straight onto
 * the XAML-defined ActivityIndicator and BoxView. Each IsLoading change cancels the token of the
 * change before it. When turning on, it waits Delay milliseconds first; when turning off, it does
 * not wait. ToggleVisibility then runs on the main thread and fades according to the IsLoading
 * value current at that moment, with a static semaphore letting only one fade step run at a time
 * across all instances.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityIndicatorControl : ContentView
    {
        private const double FullyOpaque = 1.0;
        private const double FullyTransparent = 0.0;
        /// <summary>
        /// Length in milliseconds of each FadeTo in ToggleVisibility.
        /// </summary>
        private const uint TogglingVisibilityAnimationDuration = 200;

        /// <summary>
        /// Both easings are slow near full opacity: fading in decelerates as it arrives, and fading
        /// out starts slowly.
        /// </summary>
        private static readonly Easing EasingAppearing = Easing.CubicOut;
        private static readonly Easing EasingDisappearing = Easing.CubicIn;
        /// <summary>
        /// Static, so every instance shares this one-slot semaphore. A fade step of one control
        /// waits until any other control's step releases it.
        /// </summary>
        private static readonly SemaphoreSlim _toggleVisibilityAnimationSemaphoreSlim = new(1);

        /// <summary>
        /// Per instance and replaced on every IsLoading change, so only the most recent change of
        /// this control still has a live token.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public static readonly BindableProperty ActivityIndicatorColorProperty = BindableProperty.Create(
            nameof(ActivityIndicatorColor),
            typeof(Color),
            typeof(ActivityIndicatorControl),
            propertyChanged: HandleActivityIndicatorColorPropertyChanged);

        public static readonly BindableProperty BoxViewBackgroundColorProperty = BindableProperty.Create(
            nameof(BoxViewBackgroundColor),
            typeof(Color),
            typeof(ActivityIndicatorControl),
            propertyChanged: HandleBoxViewBackgroundColorPropertyChanged);

        public static readonly BindableProperty BoxViewOpacityProperty = BindableProperty.Create(
            nameof(BoxViewOpacity),
            typeof(double),
            typeof(ActivityIndicatorControl),
            FullyTransparent,
            propertyChanged: HandleBoxViewOpacityPropertyChanged);

        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(
            nameof(IsLoading),
            typeof(bool),
            typeof(ActivityIndicatorControl),
            propertyChanged: HandleIsLoadingPropertyChanged);

        /// <summary>
        /// Milliseconds to wait before showing, read only when IsLoading becomes true. With the
        /// default of 0 the overlay shows without waiting.
        /// </summary>
        public static readonly BindableProperty DelayProperty = BindableProperty.Create(
            nameof(Delay),
            typeof(int),
            typeof(ActivityIndicatorControl),
            defaultBindingMode: BindingMode.OneTime);

        public ActivityIndicatorControl()
        {
            InitializeComponent();
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;
            // Starts hidden but at the default opacity of 1, so the first show becomes visible
            // without a fade.
            IsVisible = false;
        }

        public Color ActivityIndicatorColor
        {
            get => (Color)GetValue(ActivityIndicatorColorProperty);
            set => SetValue(ActivityIndicatorColorProperty, value);
        }

        public Color BoxViewBackgroundColor
        {
            get => (Color)GetValue(BoxViewBackgroundColorProperty);
            set => SetValue(BoxViewBackgroundColorProperty, value);
        }

        public double BoxViewOpacity
        {
            get => (double)GetValue(BoxViewOpacityProperty);
            set => SetValue(BoxViewOpacityProperty, value);
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public int Delay
        {
            get => (int)GetValue(DelayProperty);
            set => SetValue(DelayProperty, value);
        }

        private static void HandleActivityIndicatorColorPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            if (bindable is not ActivityIndicatorControl activityIndicatorControl)
            {
                return;
            }

            // If the named element does not exist yet, the change is not applied to it, though the
            // bindable property still holds the value.
            if (activityIndicatorControl.ActivityIndicator is not { } activityIndicator ||
                newValue is not Color activityIndicatorColor)
            {
                return;
            }

            activityIndicator.Color = activityIndicatorColor;
        }

        private static void HandleBoxViewBackgroundColorPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            if (bindable is not ActivityIndicatorControl activityIndicatorControl)
            {
                return;
            }

            if (activityIndicatorControl.BoxView is not { } boxView ||
                newValue is not Color boxViewBackgroundColor)
            {
                return;
            }

            boxView.BackgroundColor = boxViewBackgroundColor;
        }

        private static void HandleBoxViewOpacityPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            if (bindable is not ActivityIndicatorControl activityIndicatorControl)
            {
                return;
            }

            if (activityIndicatorControl.BoxView is not { } boxView ||
                newValue is not double boxViewOpacity)
            {
                return;
            }

            boxView.Opacity = boxViewOpacity;
        }

        private static void HandleIsLoadingPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            // When the indicator element is missing, a change neither cancels a pending toggle nor
            // schedules a new one.
            if (bindable is not ActivityIndicatorControl activityIndicatorControl ||
                activityIndicatorControl.ActivityIndicator is null ||
                newValue is not bool isLoading)
            {
                return;
            }

            // Cancelling the previous source stops its pending delay and continuation. With Delay
            // 500, setting false 300 ms after true means only the hide step runs, so the overlay
            // never appears.
            activityIndicatorControl._cancellationTokenSource?.Cancel();
            activityIndicatorControl._cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = activityIndicatorControl._cancellationTokenSource.Token;

            // Hiding passes default, which is 0, so it starts at once; only showing waits Delay.
            Task.Delay(
                    isLoading ? (int)bindable.GetValue(DelayProperty) : default,
                    cancellationToken)
                .ContinueWith(
                    _ => ToggleVisibility(activityIndicatorControl),
                    cancellationToken)
                .ConfigureAwait(false);
        }

        private static void ToggleVisibility(ActivityIndicatorControl activityIndicatorControl)
        {
            // The continuation runs off the UI thread, so visibility and animation work is posted
            // to the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Stops a fade still running on this control before queueing. The stopped FadeTo
                // completes, so a step of this control that holds the semaphore can finish and
                // release it.
                activityIndicatorControl.CancelAnimations();
                await _toggleVisibilityAnimationSemaphoreSlim.WaitAsync();

                try
                {
                    // Reads IsLoading now rather than the value that scheduled this call, so a
                    // step that runs late still follows the latest state.
                    if (activityIndicatorControl.IsLoading)
                    {
                        // Made visible before fading in so the fade can be seen. The fade is
                        // skipped when the control is already opaque.
                        activityIndicatorControl.IsVisible = true;

                        if (activityIndicatorControl.Opacity != FullyOpaque)
                        {
                            await activityIndicatorControl.FadeTo(
                                FullyOpaque,
                                TogglingVisibilityAnimationDuration,
                                EasingAppearing);
                        }
                    }
                    else
                    {
                        if (activityIndicatorControl.Opacity != FullyTransparent)
                        {
                            await activityIndicatorControl.FadeTo(
                                FullyTransparent,
                                TogglingVisibilityAnimationDuration,
                                EasingDisappearing);
                        }

                        // Hidden only after the fade-out ends, so the overlay stays on screen
                        // while it fades.
                        activityIndicatorControl.IsVisible = false;
                    }
                }
                finally
                {
                    // Released in finally so a failing fade cannot block the toggles of every
                    // other instance.
                    _toggleVisibilityAnimationSemaphoreSlim.Release();
                }
            });
        }
    }
}
