/*
 * A content view that draws a button as a platform Button layered under a StackLayout holding an
 * SVG image and a label, with the image placed left, top, right or bottom of the text. The outer
 * control's bindable properties reach the inner views through TemplatedParent bindings.
 * ImagePosition chooses one of four control templates, and each template builds its own grid
 * through CreateView. Taps land on the inner Button, which carries Command and CommandParameter
 * and forwards its Clicked to the outer control. Pressing and releasing fade the image and label,
 * and IsEnabled changes dim the whole control.
 */
using System;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Converters;
using Brasavia.Mobile.App.Common.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    /// <summary>
    /// Reusable button whose look is set through its own bindable properties rather than by styling
    /// the inner views directly.
    /// </summary>
    public class CustomButton : ContentView
    {
        /// <summary>
        /// EnabledOpacity and DisabledOpacity serve two purposes: they set the whole control's
        /// opacity for IsEnabled, and they are the targets of the press fade on the image and
        /// label.
        /// </summary>
        private const double EnabledOpacity = 1.0;
        private const double DisabledOpacity = 0.4;
        /// <summary>
        /// Fade lengths are passed to FadeTo, which takes milliseconds, so a press fades out in 50
        /// ms and a release fades back in over 200 ms.
        /// </summary>
        private const uint FadeInDuration = 200;
        private const uint FadeOutDuration = 50;
        /// <summary>
        /// Gap between the image and the label inside the stack layout, in either orientation.
        /// </summary>
        private const double Spacing = 10;

        /// <summary>
        /// Each instance owns its four templates. A type-based ControlTemplate creates a new
        /// instance of that type when it is applied, so every template switch builds a fresh grid
        /// with new bindings and handlers.
        /// </summary>
        private readonly ControlTemplate _leftImageTemplate = new ControlTemplate(typeof(LeftImageTemplate));
        private readonly ControlTemplate _topImageTemplate = new ControlTemplate(typeof(TopImageTemplate));
        private readonly ControlTemplate _rightImageTemplate = new ControlTemplate(typeof(RightImageTemplate));
        private readonly ControlTemplate _bottomImageTemplate = new ControlTemplate(typeof(BottomImageTemplate));

        /// <summary>
        /// Field initializers run before this body, so the four templates already exist when
        /// SetTemplate reads them.
        /// </summary>
        public CustomButton()
        {
            // Applies the template for the default ImagePosition, which is the enum's first
            // member, Left, because ImagePositionPropertyChanged does not fire for a default
            // value.
            SetTemplate(this);
        }

        /// <summary>
        /// Raised from the inner Button's Clicked handler in CreateView. The sender passed along is
        /// the inner Button, not this control.
        /// </summary>
        public event EventHandler Clicked;

        /// <summary>
        /// Reacts only to IsEnabled. Every other property change is left to the base class and to
        /// the bindings.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsEnabledProperty.PropertyName)
            {
                // Each IsEnabled change overwrites any Opacity a caller set. The inner Button's
                // IsEnabled is bound separately, so a disabled control both dims and stops taking
                // taps.
                Opacity = IsEnabled ? EnabledOpacity : DisabledOpacity;
            }
        }

        #region ImagePosition BindableProperty
        public static readonly BindableProperty ImagePositionProperty = BindableProperty.Create(
            nameof(ImagePosition),
            typeof(Button.ButtonContentLayout.ImagePosition),
            typeof(CustomButton),
            default(Button.ButtonContentLayout.ImagePosition),
            BindingMode.OneWay,
            propertyChanged: ImagePositionPropertyChanged);

        public Button.ButtonContentLayout.ImagePosition ImagePosition
        {
            get => (Button.ButtonContentLayout.ImagePosition)GetValue(ImagePositionProperty);
            set => SetValue(ImagePositionProperty, value);
        }

        /// <summary>
        /// Static callback shared by every instance. It runs after the new value is stored, so
        /// SetTemplate reads the updated ImagePosition.
        /// </summary>
        private static void ImagePositionPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue
        )
        {
            // Ignores any bindable that is not a CustomButton rather than throwing.
            if (!(bindable is CustomButton customButton)) return;
            SetTemplate(customButton);
        }
        #endregion

        #region CornerRadius BindableProperty
        /// <summary>
        /// Borrows the default from Button.CornerRadiusProperty, so an unset value matches a plain
        /// Button.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
            nameof(CornerRadius),
            typeof(int),
            typeof(CustomButton),
            Button.CornerRadiusProperty.DefaultValue);

        public int CornerRadius
        {
            get => (int)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
        #endregion
        
        #region BorderWidth BindableProperty
        /// <summary>
        /// Default also comes from Button, for the same reason as CornerRadius.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(
            nameof(BorderWidth),
            typeof(double),
            typeof(CustomButton),
            Button.BorderWidthProperty.DefaultValue);

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }
        #endregion

        #region BackgroundColor BindableProperty
        /// <summary>
        /// Bound by name onto the inner Button's BackgroundColor. The press handlers read that
        /// inner value to decide whether to fade on Android.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(
            nameof(BackgroundColor),
            typeof(Color),
            typeof(CustomButton));

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }
        #endregion

        #region BorderColor BindableProperty
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(
            nameof(BorderColor),
            typeof(Color),
            typeof(CustomButton));

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
        #endregion
        
        #region ImageColor BindableProperty
        /// <summary>
        /// Passed to the SVG image's ForegroundColor property.
        /// </summary>
        public static readonly BindableProperty ImageColorProperty = BindableProperty.Create(
            nameof(ImageColor),
            typeof(Color),
            typeof(CustomButton));

        public Color ImageColor
        {
            get => (Color)GetValue(ImageColorProperty);
            set => SetValue(ImageColorProperty, value);
        }
        #endregion
        
        #region TextColor BindableProperty
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            nameof(TextColor),
            typeof(Color),
            typeof(CustomButton));

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
        #endregion
        
        #region ResourceId BindableProperty
        /// <summary>
        /// Feeds the SVG image's ResourceId. The same value also drives the image's IsVisible
        /// through IsNotNullConverter.
        /// </summary>
        public static readonly BindableProperty ResourceIdProperty = BindableProperty.Create(
            nameof(ResourceId),
            typeof(string),
            typeof(CustomButton));

        public string ResourceId
        {
            get => (string)GetValue(ResourceIdProperty);
            set => SetValue(ResourceIdProperty, value);
        }
        #endregion

        #region ImageStyle BindableProperty
        public static readonly BindableProperty ImageStyleProperty = BindableProperty.Create(
            nameof(ImageStyle),
            typeof(Style),
            typeof(CustomButton));

        public Style ImageStyle
        {
            get => (Style)GetValue(ImageStyleProperty);
            set => SetValue(ImageStyleProperty, value);
        }
        #endregion
        
        #region Text BindableProperty
        /// <summary>
        /// Feeds the label's text. Like ResourceId, it also drives the label's IsVisible through
        /// IsNotNullConverter.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text),
            typeof(string),
            typeof(CustomButton));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
        #endregion
        
        #region LabelStyle BindableProperty
        public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(
            nameof(LabelStyle),
            typeof(Style),
            typeof(CustomButton));

        public Style LabelStyle
        {
            get => (Style)GetValue(LabelStyleProperty);
            set => SetValue(LabelStyleProperty, value);
        }
        #endregion

        #region Command BindableProperty
        /// <summary>
        /// Bound onto the inner Button, so tapping runs this command as well as raising Clicked.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command),
            typeof(System.Windows.Input.ICommand),
            typeof(CustomButton));

        public System.Windows.Input.ICommand Command
        {
            get => (System.Windows.Input.ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        #endregion
        
        #region CommandParameter BindableProperty
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            nameof(CommandParameter),
            typeof(object),
            typeof(CustomButton));

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
        #endregion

        #region InnerHorizontalOptions BindableProperty
        /// <summary>
        /// Defaults to Center. Bound onto the stack layout, so it positions the image-and-label
        /// block inside the grid, not the control within its parent.
        /// </summary>
        public static readonly BindableProperty InnerHorizontalOptionsProperty = BindableProperty.Create(
            nameof(InnerHorizontalOptions),
            typeof(LayoutOptions),
            typeof(CustomButton), LayoutOptions.Center);

        public LayoutOptions InnerHorizontalOptions
        {
            get => (LayoutOptions)GetValue(InnerHorizontalOptionsProperty);
            set => SetValue(InnerHorizontalOptionsProperty, value);
        }
        #endregion

        #region InnerVerticalOptions BindableProperty
        public static readonly BindableProperty InnerVerticalOptionsProperty = BindableProperty.Create(
            nameof(InnerVerticalOptions),
            typeof(LayoutOptions),
            typeof(CustomButton), LayoutOptions.Center);

        public LayoutOptions InnerVerticalOptions
        {
            get => (LayoutOptions)GetValue(InnerVerticalOptionsProperty);
            set => SetValue(InnerVerticalOptionsProperty, value);
        }
        #endregion

        /// <summary>
        /// Each of the four template classes differs only in the position it passes to CreateView.
        /// </summary>
        private class LeftImageTemplate : ContentView
        {
            public LeftImageTemplate()
            {
                Content = CreateView(Button.ButtonContentLayout.ImagePosition.Left);
            }
        }

        private class TopImageTemplate : ContentView
        {
            public TopImageTemplate()
            {
                Content = CreateView(Button.ButtonContentLayout.ImagePosition.Top);
            }
        }

        private class RightImageTemplate : ContentView
        {
            public RightImageTemplate()
            {
                Content = CreateView(Button.ButtonContentLayout.ImagePosition.Right);
            }
        }

        private class BottomImageTemplate : ContentView
        {
            public BottomImageTemplate()
            {
                Content = CreateView(Button.ButtonContentLayout.ImagePosition.Bottom);
            }
        }

        /// <summary>
        /// Maps ImagePosition to the matching template. A value outside the four cases leaves the
        /// current template unchanged.
        /// </summary>
        private static void SetTemplate(CustomButton instance)
        {
            switch (instance.ImagePosition)
            {
                case Button.ButtonContentLayout.ImagePosition.Left:
                    instance.ControlTemplate = instance._leftImageTemplate;
                    break;
                case Button.ButtonContentLayout.ImagePosition.Top:
                    instance.ControlTemplate = instance._topImageTemplate;
                    break;
                case Button.ButtonContentLayout.ImagePosition.Right:
                    instance.ControlTemplate = instance._rightImageTemplate;
                    break;
                case Button.ButtonContentLayout.ImagePosition.Bottom:
                    instance.ControlTemplate = instance._bottomImageTemplate;
                    break;
            }
        }

        /// <summary>
        /// Builds one template's content: a grid with the Button first and the stack layout added
        /// after it, so the image and label are drawn above the Button.
        /// </summary>
        private static View CreateView(Button.ButtonContentLayout.ImagePosition imagePosition)
        {
            // Evaluated once per built view. The press handlers below capture it.
            var isAndroid = DeviceInfo.Platform == DevicePlatform.Android;
            var button = CreateButtonWithBindings();
            var image = CreateImageWithBindings();
            var label = CreateLabelWithBindings();
            var stackLayout = CreateStackLayoutWithBindings(imagePosition, image, label);

            var grid = new Grid();
            // On Android the Button is wrapped in a ContentView before it goes into the grid. On
            // other platforms it is added directly.
            grid.Children.Add(isAndroid ? new ContentView {Content = button} : button);
            grid.Children.Add(stackLayout);
            // A headless layout is not given a native view of its own, which saves one level in
            // the native hierarchy.
            CompressedLayout.SetIsHeadless(grid, true);
            
            // On Android the fade is skipped unless the inner Button's background is transparent.
            // Otherwise the image and label fade to 0.4 over 50 ms, for example on iOS, or on
            // Android with a transparent background.
            button.Pressed += (obj, args) =>
            {
                if (isAndroid && button?.BackgroundColor != Color.Transparent)
                {
                    return;
                }
                stackLayout?.FadeTo(DisabledOpacity, FadeOutDuration);
            };
            // Mirrors the Pressed check and fades the image and label back to 1.0 over 200 ms.
            button.Released += (obj, args) =>
            {
                if (isAndroid && button?.BackgroundColor != Color.Transparent)
                {
                    return;
                }
                stackLayout?.FadeTo(EnabledOpacity, FadeInDuration);
            };

            // Finds the enclosing CustomButton through GetParent and raises its Clicked event. If
            // no such ancestor is found, or the sender is not a Button, nothing is raised.
            button.Clicked += (obj, args) =>
            {
                if (obj is Button btn)
                {
                    var parent = btn.GetParent<CustomButton>();
                    if (parent != null)
                    {
                        parent.Clicked?.Invoke(obj, args);
                    }
                }
            };

            return grid;
        }

        /// <summary>
        /// Each binding reads the same-named property of the CustomButton using the template.
        /// IsEnabled is bound here, while the outer control handles the opacity change itself.
        /// </summary>
        private static Button CreateButtonWithBindings()
        {
            var button = new Button();
            button.SetBinding(
                Button.CornerRadiusProperty,
                new Binding(nameof(CornerRadius), source: RelativeBindingSource.TemplatedParent)
            );
            button.SetBinding(
                Button.BorderWidthProperty,
                new Binding(nameof(BorderWidth), source: RelativeBindingSource.TemplatedParent)
            );
            button.SetBinding(
                Button.BackgroundColorProperty, 
                new Binding(nameof(BackgroundColor), source: RelativeBindingSource.TemplatedParent
                )
            );
            button.SetBinding(
                Button.BorderColorProperty, 
                new Binding(nameof(BorderColor), source: RelativeBindingSource.TemplatedParent)
            );
            button.SetBinding(
                Button.IsEnabledProperty, 
                new Binding(nameof(IsEnabled), source: RelativeBindingSource.TemplatedParent)
            );
            button.SetBinding(
                Button.CommandProperty, 
                new Binding(nameof(Command), source: RelativeBindingSource.TemplatedParent)
            );
            button.SetBinding(
                Button.CommandParameterProperty, 
                new Binding(nameof(CommandParameter), source: RelativeBindingSource.TemplatedParent)
            );
            return button;
        }

        /// <summary>
        /// Style is bound last of the image's bindings and comes from ImageStyle on the outer
        /// control.
        /// </summary>
        private static CustomSvgImage CreateImageWithBindings()
        {
            var image = new CustomSvgImage();
            image.SetBinding(
                CustomSvgImage.ResourceIdProperty,
                new Binding(nameof(ResourceId), source: RelativeBindingSource.TemplatedParent)
            );
            // Visibility follows ResourceId through IsNotNullConverter, not a separate property.
            image.SetBinding(
                IsVisibleProperty, 
                new Binding(
                    nameof(ResourceId), 
                    converter: new IsNotNullConverter(), 
                    source: RelativeBindingSource.TemplatedParent
                )
            );
            image.SetBinding(
                CustomSvgImage.ForegroundColorProperty,
                new Binding(nameof(ImageColor), source: RelativeBindingSource.TemplatedParent)
            );
            image.SetBinding(
                StyleProperty, 
                new Binding(nameof(ImageStyle), source: RelativeBindingSource.TemplatedParent)
            );
            return image;
        }

        /// <summary>
        /// The label is set up the same way as the image, with Text driving both its content and
        /// its visibility.
        /// </summary>
        private static Label CreateLabelWithBindings()
        {
            var label = new Label();
            label.SetBinding(
                Label.TextProperty,
                new Binding(nameof(Text), source: RelativeBindingSource.TemplatedParent)
            );
            label.SetBinding(
                IsVisibleProperty, 
                new Binding(
                    nameof(Text), 
                    converter: new IsNotNullConverter(), 
                    source: RelativeBindingSource.TemplatedParent)
            );
            label.SetBinding(
                Label.TextColorProperty, 
                new Binding(nameof(TextColor), source: RelativeBindingSource.TemplatedParent)
            );
            label.SetBinding(
                StyleProperty, 
                new Binding(nameof(LabelStyle), source: RelativeBindingSource.TemplatedParent)
            );
            return label;
        }

        /// <summary>
        /// Places the image relative to the label, and binds the block's alignment to
        /// InnerHorizontalOptions and InnerVerticalOptions.
        /// </summary>
        private static StackLayout CreateStackLayoutWithBindings(
            Button.ButtonContentLayout.ImagePosition imagePosition,
            CustomSvgImage image,
            Label label
        )
        {
            // Left and Right lay out horizontally, while Top and Bottom lay out vertically.
            var orientation = imagePosition == Button.ButtonContentLayout.ImagePosition.Left ||
                              imagePosition == Button.ButtonContentLayout.ImagePosition.Right
                ? StackOrientation.Horizontal
                : StackOrientation.Vertical;
            // The image comes first for Left and Top. For Right the result is Horizontal with the
            // label first, and for Bottom it is Vertical with the label first.
            var isImageTop = imagePosition == Button.ButtonContentLayout.ImagePosition.Left ||
                             imagePosition == Button.ButtonContentLayout.ImagePosition.Top;

            // Both input flags make the image and label ignore touches, so a tap anywhere on the
            // content reaches the Button underneath.
            var stackLayout = new StackLayout
            {
                InputTransparent = true,
                CascadeInputTransparent = true,
                Spacing = Spacing,
                Orientation = orientation,
                Children =
                {
                    isImageTop ? image : label,
                    isImageTop ? label : image
                }
            };

            stackLayout.SetBinding(
                HorizontalOptionsProperty,
                new Binding(nameof(InnerHorizontalOptions), source: RelativeBindingSource.TemplatedParent)
            );
            stackLayout.SetBinding(
                VerticalOptionsProperty,
                new Binding(nameof(InnerVerticalOptions), source: RelativeBindingSource.TemplatedParent)
            );
            return stackLayout;
        }
    }
}
