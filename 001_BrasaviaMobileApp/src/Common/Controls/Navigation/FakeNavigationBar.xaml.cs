/*
 * Places caller-supplied views inside a custom navigation-bar layout. Bindable properties accept
 * body, toolbar and background views plus safe-area, blur and loading flags. Each property's
 * coerce callback pushes the incoming value straight into a named child element. The three
 * safe-area properties share two private flags, and every change to them runs UpdatePadding, which
 * turns those flags into the body's padding. Because the flags are written as values arrive, the
 * order in which the safe-area properties are set decides the final padding, and a back-button tap
 * is re-raised to subscribers as BackButtonTapped.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Brasavia.Mobile.App.Features.AppShell;
using Brasavia.Mobile.App.Common.Controls.Panels;
using Brasavia.Mobile.App.Styles;

namespace Brasavia.Mobile.App.Common.Controls.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FakeNavigationBar
    {
        /// <summary>
        /// The last argument, the coerce callback, is where each property does its work. It runs on
        /// every SetValue and returns the value unchanged, so coercion here serves only for its
        /// side effects on child views.
        /// </summary>
        public static readonly BindableProperty BodyContentProperty =
            BindableProperty.Create(
                nameof(BodyContent),
                typeof(View),
                typeof(FakeNavigationBar),
                null,
                BindingMode.OneWay,
                null,
                null,
                null,
                BodyContentCoerceValue);

        public static readonly BindableProperty ToolbarContentProperty =
            BindableProperty.Create(
                nameof(ToolbarContent),
                typeof(View),
                typeof(FakeNavigationBar),
                null,
                BindingMode.OneWay,
                null,
                null,
                null,
                ToolbarContentCoerceValue);

        public static readonly BindableProperty BackgroundContentProperty =
            BindableProperty.Create(
                nameof(BackgroundContent),
                typeof(View),
                typeof(FakeNavigationBar),
                null,
                BindingMode.OneWay,
                null,
                null,
                null,
                BackgroundContentCoerceValue);

        /// <summary>
        /// UseNoSafeArea, UseTopSafeArea and UseBottomSafeArea all write the same two flags below,
        /// so whichever of them is set last decides the padding.
        /// </summary>
        public static readonly BindableProperty UseNoSafeAreaProperty =
            BindableProperty.Create(
                nameof(UseNoSafeArea),
                typeof(bool),
                typeof(FakeNavigationBar),
                null,
                BindingMode.OneWay,
                null,
                null,
                null,
                UseNoSafeAreaCoerceValue);

        public static readonly BindableProperty UseTopSafeAreaProperty =
            BindableProperty.Create(
                nameof(UseTopSafeArea),
                typeof(bool),
                typeof(FakeNavigationBar),
                null,
                BindingMode.OneWay,
                null,
                null,
                null,
                UseTopSafeAreaCoerceValue);

        public static readonly BindableProperty UseBottomSafeAreaProperty =
            BindableProperty.Create(
                nameof(UseBottomSafeArea),
                typeof(bool),
                typeof(FakeNavigationBar),
                null,
                BindingMode.OneWay,
                null,
                null,
                null,
                UseBottomSafeAreaCoerceValue);

        public static readonly BindableProperty DisableBlurEffectProperty =
            BindableProperty.Create(
                nameof(DisableBlurEffect),
                typeof(bool),
                typeof(FakeNavigationBar),
                null,
                BindingMode.OneWay,
                null,
                null,
                null,
                DisableBlurEffectCoerceValue);

        /// <summary>
        /// OneTime mode means a bound value is read once, so later source changes do not reach the
        /// loading indicator through the binding.
        /// </summary>
        public static readonly BindableProperty IsLoadingOnInitProperty =
            BindableProperty.Create(
                nameof(IsLoadingOnInit),
                typeof(bool),
                typeof(FakeNavigationBar),
                false,
                BindingMode.OneTime,
                null,
                null,
                null,
                IsLoadingOnInitCoerceValue);

        /// <summary>
        /// Padding state is kept apart from the bindable values. After UseNoSafeArea is set,
        /// UseTopSafeArea can still read true while this flag is false.
        /// </summary>
        private bool _useSafeAreaTopValue;
        private bool _useSafeAreaBottomValue;

        public FakeNavigationBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigning goes through BodyContentCoerceValue, which places the view inside BodyView
        /// before the value is stored.
        /// </summary>
        public View BodyContent
        {
            get
            {
                return (View)GetValue(BodyContentProperty);
            }

            set
            {
                SetValue(BodyContentProperty, value);
            }
        }

        public View ToolbarContent
        {
            get
            {
                return (View)GetValue(ToolbarContentProperty);
            }

            set
            {
                SetValue(ToolbarContentProperty, value);
            }
        }

        public View BackgroundContent
        {
            get => (View)GetValue(BackgroundContentProperty);

            set => SetValue(BackgroundContentProperty, value);
        }

        public bool UseNoSafeArea
        {
            get => (bool)GetValue(UseNoSafeAreaProperty);

            set => SetValue(UseNoSafeAreaProperty, value);
        }

        public bool UseTopSafeArea
        {
            get => (bool)GetValue(UseTopSafeAreaProperty);

            set => SetValue(UseTopSafeAreaProperty, value);
        }

        public bool UseBottomSafeArea
        {
            get => (bool)GetValue(UseBottomSafeAreaProperty);

            set => SetValue(UseBottomSafeAreaProperty, value);
        }

        public bool DisableBlurEffect
        {
            get => (bool)GetValue(DisableBlurEffectProperty);

            set => SetValue(DisableBlurEffectProperty, value);
        }

        public bool IsLoadingOnInit
        {
            get => (bool)GetValue(IsLoadingOnInitProperty);

            set => SetValue(IsLoadingOnInitProperty, value);
        }

        /// <summary>
        /// Only a View value is copied into BackgroundView and makes it visible. Setting null
        /// leaves the previous background content and visibility as they were.
        /// </summary>
        private static object BackgroundContentCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is FakeNavigationBar navigationBar && value is View view)
            {
                navigationBar.BackgroundView.Content = view;
                navigationBar.BackgroundView.IsVisible = true;
            }

            return value;
        }

        /// <summary>
        /// Any bool value, true or false, clears both flags. For example, setting UseNoSafeArea
        /// after UseTopSafeArea="True" drops the top padding to zero.
        /// </summary>
        private static object UseNoSafeAreaCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is FakeNavigationBar navigationBar && value is bool useNoSafeArea)
            {
                navigationBar._useSafeAreaTopValue = false;
                navigationBar._useSafeAreaBottomValue = false;
                navigationBar.UpdatePadding();
            }

            return value;
        }

        /// <summary>
        /// Stores the flag and recomputes padding at once. If UseNoSafeArea is set later, that call
        /// clears the flag again.
        /// </summary>
        private static object UseTopSafeAreaCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is FakeNavigationBar navigationBar && value is bool useTopSafeArea)
            {
                navigationBar._useSafeAreaTopValue = useTopSafeArea;
                navigationBar.UpdatePadding();
            }

            return value;
        }

        private static object UseBottomSafeAreaCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is FakeNavigationBar navigationBar && value is bool useBottomSafeArea)
            {
                navigationBar._useSafeAreaBottomValue = useBottomSafeArea;
                navigationBar.UpdatePadding();
            }

            return value;
        }

        /// <summary>
        /// As with the toolbar and background, null is ignored, so the body keeps its last View.
        /// </summary>
        private static object BodyContentCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is FakeNavigationBar navigationBar && value is View view)
            {
                navigationBar.BodyView.Content = view;
            }

            return value;
        }

        private static object ToolbarContentCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is FakeNavigationBar navigationBar && value is View view)
            {
                navigationBar.RightView.Content = view;
            }

            return value;
        }

        /// <summary>
        /// On Android the value is returned untouched and no child element changes.
        /// </summary>
        private static object DisableBlurEffectCoerceValue(BindableObject bindableObject, object value)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                return value;
            }

            // Only true has an effect: the dimmed layer gets the solid navigation-bar color and
            // its iOS blur is turned off. A later false does not restore the blur or the color.
            if (bindableObject is FakeNavigationBar navigationBar && value is bool disableBlurEffect && disableBlurEffect)
            {
                navigationBar.DimmedLayerInstance.BackgroundColor = StyleHelper.NavigationBarBackgroundColor;
                navigationBar.DimmedLayerInstance.On<iOS>().UseBlurEffect(BlurEffectStyle.None);
            }

            return value;
        }

        /// <summary>
        /// Shows or hides the loading indicator to match the value, while a non-bool value passes
        /// through with no change.
        /// </summary>
        private static object IsLoadingOnInitCoerceValue(BindableObject bindableObject, object value)
        {
            if (!(bindableObject is FakeNavigationBar navigationBar) || !(value is bool isLoadingOnInit))
            {
                return value;
            }

            navigationBar.LoadingActivityIndicator.IsVisible = isLoadingOnInit;

            return value;
        }

        /// <summary>
        /// Turns the two flags into the body padding, using zero for an edge whose flag is off. For
        /// example, top on and bottom off gives Thickness(SafeAreaThickness.Left,
        /// SafeAreaTopAndNavigationBar, SafeAreaThickness.Right, 0).
        /// </summary>
        private void UpdatePadding()
        {
            var targetTop = 0d;
            if (_useSafeAreaTopValue)
            {
                targetTop = AppSizesHelper.SafeAreaTopAndNavigationBar;
            }

            var targetBottom = 0d;
            if (_useSafeAreaBottomValue)
            {
                targetBottom = AppSizesHelper.SafeAreaBottomAndTabBarBottom;
            }

            var thickness = BodyView.Padding;

            // Only top and bottom are compared. When they already match, a change in the left or
            // right values of AppSizesHelper.SafeAreaThickness is not applied by this call.
            if (thickness.Top == targetTop && thickness.Bottom == targetBottom)
            {
                return;
            }

            // Left and right always come from AppSizesHelper.SafeAreaThickness, whatever the flags
            // say.
            BodyView.Padding = new Thickness(AppSizesHelper.SafeAreaThickness.Left, targetTop, AppSizesHelper.SafeAreaThickness.Right, targetBottom);
        }

        /// <summary>
        /// Raised with the sender and arguments of the original tap rather than with this control
        /// as sender.
        /// </summary>
        public event EventHandler BackButtonTapped;

        /// <summary>
        /// Forwards the original sender and arguments. With no subscriber, the null-conditional
        /// call makes the tap do nothing.
        /// </summary>
        void BackButton_Tapped(object sender, EventArgs e)
        {
            BackButtonTapped?.Invoke(sender, e);
        }
    }
}
