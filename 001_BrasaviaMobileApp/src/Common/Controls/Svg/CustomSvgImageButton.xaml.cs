/*
 * A Frame-based button that shows an SVG image and responds to taps. Its bindable properties carry
 * the tap command, its parameter, the image resource id, a foreground colour, and the image's size
 * and alignment. Size and alignment are copied onto the inner CustomSvgImageInstance from coerce
 * callbacks, so the image changes as soon as either value is set. A tap runs the command with its
 * parameter and then raises Tapped.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Svg
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSvgImageButton : Frame
    {
        /// <summary>
        /// Raised after TapCommand has run, with the sender and arguments of the tap gesture.
        /// </summary>
        public event EventHandler<EventArgs> Tapped;

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(
                "TapCommand",
                typeof(ICommand),
                typeof(CustomSvgImageButton),
                default(ICommand));

        public static readonly BindableProperty TapCommandParameterProperty =
            BindableProperty.Create(
                "TapCommandParameter",
                typeof(object),
                typeof(CustomSvgImageButton),
                default(object));

        public static readonly BindableProperty ResourceIdProperty =
            BindableProperty.Create(
                "ResourceId",
                typeof(string),
                typeof(CustomSvgImageButton),
                default(string));

        public static readonly BindableProperty ForegroundColorProperty =
            BindableProperty.Create(
                "ForegroundColor",
                typeof(Color),
                typeof(CustomSvgImageButton),
                Color.Default);

        /// <summary>
        /// The coerce callback below returns the value unchanged and only mirrors it onto the inner
        /// image.
        /// </summary>
        public static readonly BindableProperty ImageSizeRequestProperty =
            BindableProperty.Create(
                "ImageSizeRequest",
                typeof(double),
                typeof(CustomSvgImageButton),
                null,
                coerceValue: ImageSizeRequestCoerceValue);

        /// <summary>
        /// Copies the requested size to both the height and width of the inner image, so the image
        /// stays square. For example, 32 gives a 32 by 32 image. Anything that is not a double, or
        /// a bindable that is not this button, passes through untouched.
        /// </summary>
        private static object ImageSizeRequestCoerceValue(BindableObject bindableObject, object value)
        {
            if (!(bindableObject is CustomSvgImageButton imageButton) || !(value is double imageSizeRequest))
            {
                return value;
            }

            // A value of exactly 24 is skipped, so the inner image keeps whatever size requests it
            // already has.
            if (imageSizeRequest != 24.00)
            {
                imageButton.CustomSvgImageInstance.HeightRequest = imageSizeRequest;
                imageButton.CustomSvgImageInstance.WidthRequest = imageSizeRequest;
            }

            return value;
        }

        public static readonly BindableProperty ImageAlignmentProperty =
            BindableProperty.Create(
                "ImageAlignment",
                typeof(LayoutOptions),
                typeof(CustomSvgImageButton),
                LayoutOptions.Start,
                coerceValue: ImageAlignmentCoerceValue);

        /// <summary>
        /// Applies one LayoutOptions value to both axes of the inner image. For example, Center
        /// centres the image both horizontally and vertically.
        /// </summary>
        private static object ImageAlignmentCoerceValue(BindableObject bindableObject, object value)
        {
            if (!(bindableObject is CustomSvgImageButton imageButton) || !(value is LayoutOptions imageAlignment))
            {
                return value;
            }

            // Start is skipped, so setting it leaves the inner image's current options in place.
            if (!imageAlignment.Equals(LayoutOptions.Start))
            {
                imageButton.CustomSvgImageInstance.HorizontalOptions = imageAlignment;
                imageButton.CustomSvgImageInstance.VerticalOptions = imageAlignment;
            }

            return value;
        }

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public object TapCommandParameter
        {
            get => GetValue(TapCommandParameterProperty);
            set => SetValue(TapCommandParameterProperty, value);
        }

        public string ResourceId
        {
            get => (string)GetValue(ResourceIdProperty);
            set => SetValue(ResourceIdProperty, value);
        }

        public Color ForegroundColor
        {
            get => (Color)GetValue(ForegroundColorProperty);
            set => SetValue(ForegroundColorProperty, value);
        }

        public double ImageSizeRequest
        {
            get => (double)GetValue(ImageSizeRequestProperty);
            set => SetValue(ImageSizeRequestProperty, value);
        }

        public LayoutOptions ImageAlignment
        {
            get => (LayoutOptions)GetValue(ImageAlignmentProperty);
            set => SetValue(ImageAlignmentProperty, value);
        }

        public CustomSvgImageButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The command runs before the event is raised, so anything the command changes is already
        /// visible to Tapped subscribers.
        /// </summary>
        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            TapCommand?.Execute(TapCommandParameter ?? null);
            Tapped?.Invoke(sender, e);
        }
    }
}
