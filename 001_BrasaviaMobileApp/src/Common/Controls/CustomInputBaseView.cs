/*
 * Lays the groundwork for form fields. It provides bindable properties for header text and icons,
 * a required marker, a spinner color, and a validation state with a highlight mode. Getters build
 * each part of the field bound back to this view, and subclasses arrange the parts in an abstract
 * Build. The constructor runs Build and then UpdateValidation; UpdateValidation runs again
 * whenever Validation or ValidationHighlightMode changes. It recolors the bottom bar and shows or
 * hides the validation icon, acting only on the image and bar most recently built.
 */
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Enums;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls
{
    /// <summary>
    /// Form field: header row (icon, header, required mark), input row (validation icon, input,
    /// spinner, action icon) and a validation bar. Subclasses lay the parts out in Build, which the
    /// constructor calls; each part getter builds a new view, so Build reads each once.
    /// </summary>
    public abstract class CustomInputBaseView : ContentView
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(string), typeof(CustomInputBaseView));

        public static readonly BindableProperty HeaderImageResourceIdProperty =
            BindableProperty.Create(nameof(HeaderImageResourceId), typeof(string), typeof(CustomInputBaseView));

        public static readonly BindableProperty ActionImageResourceIdProperty =
            BindableProperty.Create(nameof(ActionImageResourceId), typeof(string), typeof(CustomInputBaseView));

        /// <summary>
        /// Any change to the validation state restyles the bar and the icon at once.
        /// </summary>
        public static readonly BindableProperty ValidationProperty =
            BindableProperty.Create(nameof(Validation), typeof(ValidationState), typeof(CustomInputBaseView), ValidationState.NotValidated,
                propertyChanged: (b, o, n) => ((CustomInputBaseView)b).UpdateValidation());

        /// <summary>
        /// The default OnInvalidOnly highlights only Invalid; Valid and NotValidated keep the plain
        /// separator look.
        /// </summary>
        public static readonly BindableProperty ValidationHighlightModeProperty =
            BindableProperty.Create(nameof(ValidationHighlightMode), typeof(HighlightMode), typeof(CustomInputBaseView), HighlightMode.OnInvalidOnly,
                propertyChanged: (b, o, n) => ((CustomInputBaseView)b).UpdateValidation());

        public static readonly BindableProperty IsRequiredProperty =
            BindableProperty.Create(nameof(IsRequired), typeof(bool), typeof(CustomInputBaseView), false);

        public static readonly BindableProperty SpinnerColorProperty =
            BindableProperty.Create(nameof(SpinnerColor), typeof(Color), typeof(CustomInputBaseView), Color.Default);

        /// <summary>
        /// Set as a side effect of the ValidationImage and ValidationBoxView getters. They stay
        /// null when Build does not use those parts, and UpdateValidation then skips them.
        /// </summary>
        private CustomSvgImage _validationImage;
        private BoxView _validationBoxView;

        protected CustomInputBaseView()
        {
            // Build runs inside the base constructor, so a subclass's Build sees its field
            // initializers but nothing its own constructor body sets.
            Build();
            // Called after Build so the initial style reaches the parts just created; the default
            // Validation value raises no propertyChanged.
            UpdateValidation();
        }

        public string Header { get => (string)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }

        public string HeaderImageResourceId { get => (string)GetValue(HeaderImageResourceIdProperty); set => SetValue(HeaderImageResourceIdProperty, value); }

        public string ActionImageResourceId { get => (string)GetValue(ActionImageResourceIdProperty); set => SetValue(ActionImageResourceIdProperty, value); }

        public ValidationState Validation { get => (ValidationState)GetValue(ValidationProperty); set => SetValue(ValidationProperty, value); }

        public HighlightMode ValidationHighlightMode { get => (HighlightMode)GetValue(ValidationHighlightModeProperty); set => SetValue(ValidationHighlightModeProperty, value); }

        public bool IsRequired { get => (bool)GetValue(IsRequiredProperty); set => SetValue(IsRequiredProperty, value); }

        public Color SpinnerColor { get => (Color)GetValue(SpinnerColorProperty); set => SetValue(SpinnerColorProperty, value); }

        /// <summary>
        /// True when the current Validation is one that ValidationHighlightMode shows.
        /// </summary>
        public bool IsValidationHighlighted =>
            (Validation == ValidationState.Invalid && (ValidationHighlightMode == HighlightMode.OnInvalidOnly || ValidationHighlightMode == HighlightMode.OnInvalidAndValid || ValidationHighlightMode == HighlightMode.All))
            || (Validation == ValidationState.Valid && (ValidationHighlightMode == HighlightMode.OnValidOnly || ValidationHighlightMode == HighlightMode.OnInvalidAndValid || ValidationHighlightMode == HighlightMode.All));

        protected abstract void Build();

        /// <summary>
        /// Visible only while HeaderImageResourceId is set, through BindImage.
        /// </summary>
        protected virtual CustomSvgImage HeaderImage => BindImage(new CustomSvgImage { WidthRequest = 16, HeightRequest = 16 }, nameof(HeaderImageResourceId));

        protected virtual Label HeaderLabel
        {
            get
            {
                var label = new Label { FontSize = 12, VerticalTextAlignment = TextAlignment.Center };
                label.SetBinding(Label.TextProperty, new Binding(nameof(Header), source: this));
                label.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
                return label;
            }
        }

        protected virtual Label IsRequiredLabel
        {
            get
            {
                var label = new Label { Text = "*", FontSize = 12 };
                // The asterisk is always built; IsRequired only toggles its visibility.
                label.SetBinding(IsVisibleProperty, new Binding(nameof(IsRequired), source: this));
                label.SetDynamicResource(Label.TextColorProperty, "BrasaviaMessageRedDarkColor");
                return label;
            }
        }

        /// <summary>
        /// The assignment keeps the new image for UpdateValidation. It starts hidden until a
        /// highlighted state shows it.
        /// </summary>
        protected virtual CustomSvgImage ValidationImage => _validationImage = new CustomSvgImage { WidthRequest = 16, HeightRequest = 16, IsVisible = false, VerticalOptions = LayoutOptions.Center };

        protected virtual View Spinner
        {
            get
            {
                // Hidden at first; this class never shows it, so making it visible is up to
                // subclasses.
                var spinner = new ActivityIndicator { WidthRequest = 16, HeightRequest = 16, IsVisible = false };
                spinner.SetBinding(ActivityIndicator.ColorProperty, new Binding(nameof(SpinnerColor), source: this));
                return spinner;
            }
        }

        protected virtual CustomSvgImage ActionImage => BindImage(new CustomSvgImage { WidthRequest = 16, HeightRequest = 16, VerticalOptions = LayoutOptions.Center }, nameof(ActionImageResourceId));

        /// <summary>
        /// Like ValidationImage, this getter keeps the new bar in a field so UpdateValidation can
        /// restyle it.
        /// </summary>
        protected virtual BoxView ValidationBoxView => _validationBoxView = new BoxView { HeightRequest = 1, VerticalOptions = LayoutOptions.End };

        private CustomSvgImage BindImage(CustomSvgImage image, string path)
        {
            image.SetBinding(CustomSvgImage.ResourceIdProperty, new Binding(path, source: this));
            // IsNotNullConverter hides the image while its resource id is null, so an unset icon
            // takes up no room.
            image.SetBinding(IsVisibleProperty, new Binding(path, source: this, converter: new Converters.IsNotNullConverter()));
            return image;
        }

        private void UpdateValidation()
        {
            // NotValidated is never highlighted, because IsValidationHighlighted only matches
            // Invalid or Valid.
            var highlighted = IsValidationHighlighted;
            // For example, Invalid with OnInvalidOnly is highlighted and takes the red key, while
            // Valid with OnInvalidOnly is not highlighted and takes "SeparatorColor".
            var colorKey = !highlighted ? "SeparatorColor" : Validation == ValidationState.Invalid ? "BrasaviaMessageRedDarkColor" : "BrasaviaMessageGreenDarkColor";
            if (_validationBoxView != null)
            {
                // A highlighted bar is 2 high instead of 1, so an invalid field shows a thicker
                // red line.
                _validationBoxView.HeightRequest = highlighted ? 2 : 1;
                _validationBoxView.SetDynamicResource(BoxView.ColorProperty, colorKey);
            }
            if (_validationImage != null)
            {
                _validationImage.IsVisible = highlighted;
                // The check icon only matters for Valid: the image is visible only while
                // highlighted, and that happens only for Invalid or Valid.
                _validationImage.ResourceId = Validation == ValidationState.Invalid ? "Icons.icon__alertcircle.svg" : "Icons.icon__check--circle.svg";
                _validationImage.SetDynamicResource(CustomSvgImage.ForegroundColorProperty, colorKey);
            }
        }
    }
}
