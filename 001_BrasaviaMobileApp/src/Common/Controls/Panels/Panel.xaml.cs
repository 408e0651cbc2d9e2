/*
 * Wraps a framed panel whose look is driven by bindable properties. Each property's coerce
 * callback copies the new value onto a child element named in the XAML (StackLayoutContainer,
 * Container, SvgImage, BodyView, FooterView) and returns the value unchanged, so the stored value
 * and the child's state stay in step. Because coercion happens on set, the default values are not
 * pushed to the children until a property is first assigned.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Panels
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Panel : ContentView
	{
		#region Bindable properties
		/// <summary>
		/// Defaults to vertical stacking and is forwarded to StackLayoutContainer when set.
		/// </summary>
		public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(Panel), StackOrientation.Vertical,
			defaultBindingMode: BindingMode.TwoWay, coerceValue: OrientationCoerceValue);

		public StackOrientation Orientation
		{
			get => (StackOrientation)GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		/// <summary>
		/// Acts as a change hook rather than a real coercion: it never alters the value, and if the
		/// value is not a StackOrientation it is still returned but the inner layout is left
		/// untouched.
		/// </summary>
		static object OrientationCoerceValue(BindableObject bindable, object value)
		{
            if (bindable is Panel element)
            {
                if (value is StackOrientation)
                {
                    var stackOrientation = (StackOrientation)value;
                    element.StackLayoutContainer.Orientation = stackOrientation;
                }
            }
			return value;
		}

		/// <summary>
		/// Takes its default from the built-in IsVisible property so the two start out agreeing.
		/// </summary>
		public static readonly BindableProperty IsVisibleWithFadeProperty = BindableProperty.Create(nameof(IsVisibleWithFade), typeof(bool), typeof(Panel), IsVisibleProperty.DefaultValue,
			defaultBindingMode: BindingMode.TwoWay, coerceValue: IsVisibleWithFadeCoerceValue);

		public bool IsVisibleWithFade
		{
			get => (bool)GetValue(IsVisibleWithFadeProperty);
			set => SetValue(IsVisibleWithFadeProperty, value);
		}

		/// <summary>
		/// Showing fades in while hiding is instant: setting true resets Opacity to 0, makes the
		/// panel visible, then animates Opacity to 1 over 250 ms.
		/// </summary>
		static object IsVisibleWithFadeCoerceValue(BindableObject bindable, object value)
		{
            if (bindable is Panel element)
            {
                if (value is bool)
                {
                    var isVisible = (bool)value;
                    
                    if (isVisible)
                    {
                        // Opacity is zeroed before IsVisible turns on so the panel does not appear
                        // at full opacity for a frame before the fade starts.
                        element.Opacity = 0;
                        element.IsVisible = true;

                        // The animation task is not awaited; the callback returns at once and the
                        // fade runs on its own.
                        element.FadeTo(1, 250);
                    } else
                    {
                        // No fade-out is played; the panel disappears immediately.
                        element.IsVisible = false;
                    }
                }
            }
			return value;
		}

		/// <summary>
		/// Uses Frame's CornerRadius default, so an unset Panel rounds like a plain Frame.
		/// </summary>
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Panel), Frame.CornerRadiusProperty.DefaultValue,
			defaultBindingMode: BindingMode.TwoWay, coerceValue: CornerRadiusCoerceValue);

		public float CornerRadius
		{
			get => (float)GetValue(CornerRadiusProperty);
			set => SetValue(CornerRadiusProperty, value);
		}

		static object CornerRadiusCoerceValue(BindableObject bindable, object value)
		{
            if (bindable is Panel element)
            {
                // Only a boxed float passes this test, so a double or int supplied in code is
                // stored but not applied to Container.
                if (value is float)
                {
                    var cornerRadius = (float)value;
                    element.Container.CornerRadius = cornerRadius;
                }
            }
			return value;
		}

		public static readonly BindableProperty PanelTypeProperty = BindableProperty.Create(nameof(PanelType), typeof(PanelType), typeof(Panel), PanelType.None,
			defaultBindingMode: BindingMode.TwoWay, coerceValue: PanelTypeCoerceValue);

		public PanelType PanelType
		{
			get => (PanelType)GetValue(PanelTypeProperty);
			set => SetValue(PanelTypeProperty, value);
		}

		static object PanelTypeCoerceValue(BindableObject bindable, object value)
		{
            if (bindable is Panel element)
            {
                if (value is PanelType)
                {
                    var panelType = (PanelType)value;
                    // Each case sets background and border to one color, then an icon color and an
                    // embedded SVG resource for the icon.
                    switch (panelType)
                    {
                        case PanelType.Confirmation:
                            element.Container.BackgroundColor = element.Container.BorderColor = Styles.StyleHelper.BrasaviaMessageGreenLightColor;
                            element.SvgImage.ForegroundColor = Styles.StyleHelper.BrasaviaMessageGreenDarkColor;
                            element.SvgImage.ResourceId = "Icons.icon__check--2.svg";
                            break;

                        case PanelType.Error:
                            element.Container.BackgroundColor = element.Container.BorderColor = Styles.StyleHelper.BrasaviaMessageRedDarkColor;
                            element.SvgImage.ForegroundColor = Styles.StyleHelper.BrasaviaWhiteColor;
                            element.SvgImage.ResourceId = "Icons.icon__error.svg";
                            break;

                        case PanelType.Warning:
                            element.Container.BackgroundColor = element.Container.BorderColor = Styles.StyleHelper.BrasaviaMessageOrangeLightColor;
                            element.SvgImage.ForegroundColor = Styles.StyleHelper.BrasaviaMessageOrangeDarkColor;
                            element.SvgImage.ResourceId = "Icons.icon__warning.svg";
                            break;

                        case PanelType.Info:
                            element.Container.BackgroundColor = element.Container.BorderColor = Styles.StyleHelper.BrasaviaMessageBlueLightColor;
                            element.SvgImage.ForegroundColor = Styles.StyleHelper.BrasaviaMessageBlueColor;
                            element.SvgImage.ResourceId = "Icons.icon__info.svg";
                            break;

                        // Any value not listed, such as an unknown cast integer, falls through to
                        // the None styling: white box, black info icon.
                        default:
						case PanelType.None:
                            element.Container.BackgroundColor = element.Container.BorderColor = Styles.StyleHelper.BrasaviaWhiteColor;
                            element.SvgImage.ForegroundColor = Styles.StyleHelper.BrasaviaBlackColor;
                            element.SvgImage.ResourceId = "Icons.icon__info.svg";
                            break;
                    }
                }
            }
			return value;
		}


        public static readonly BindableProperty BodyContentProperty = BindableProperty.Create(nameof(BodyContent), typeof(ContentView), typeof(Panel), default(ContentView),
            defaultBindingMode: BindingMode.TwoWay, coerceValue: BodyContentCoerceValue);

        public ContentView BodyContent
        {
            get => (ContentView)GetValue(BodyContentProperty);
            set => SetValue(BodyContentProperty, value);
        }

        /// <summary>
        /// A null or non-ContentView value is stored but BodyView keeps whatever content it already
        /// had, so clearing the property does not clear the view.
        /// </summary>
        static object BodyContentCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is Panel panel)
            {
                if (value is ContentView view) panel.BodyView.Content = view;
            }
            return value;
        }

        public static readonly BindableProperty FooterContentProperty = BindableProperty.Create(nameof(FooterContent), typeof(ContentView), typeof(Panel), default(ContentView),
            defaultBindingMode: BindingMode.TwoWay, coerceValue: FooterContentCoerceValue);

        public ContentView FooterContent
        {
            get => (ContentView)GetValue(FooterContentProperty);
            set => SetValue(FooterContentProperty, value);
        }

        /// <summary>
        /// Same forwarding rule as BodyContent, applied to FooterView.
        /// </summary>
        static object FooterContentCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is Panel panel)
            {
                if (value is ContentView view) panel.FooterView.Content = view;
            }
            return value;
        }
        #endregion

        public Panel()
		{
			// Builds the XAML tree; the named children used by every coerce callback exist only
			// after this call.
			InitializeComponent();
		}
	}
}
