/*
 * A reusable message panel whose background, text colour and icon colour follow a bindable
 * PanelType, with a separate bindable Text. The colours are applied inside PanelType's coercion
 * callback rather than a property-changed handler.
 */
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Panels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPanel : ContentView
    {
        public InfoPanel()
        {
            // This creates the named Container, TextLabel and SvgImage elements, which the
            // PanelType coercion recolours, so it must run before PanelType is set.
            InitializeComponent();
        }

        public static readonly BindableProperty PanelTypeProperty =
            BindableProperty.Create($"{nameof(PanelType)}", typeof(InfoPanelType), typeof(InfoPanel), coerceValue: PanelTypeCoerceValue, defaultValue: InfoPanelType.Default, defaultBindingMode: BindingMode.TwoWay);

        public InfoPanelType PanelType
        {
            get => (InfoPanelType)GetValue(PanelTypeProperty);
            set => SetValue(PanelTypeProperty, value);
        }

        /// <summary>
        /// Used only for its side effect: it recolours the child elements for the given type and
        /// returns the value unchanged.
        /// </summary>
        private static object PanelTypeCoerceValue(BindableObject bindable, object value)
        {
            if (bindable is InfoPanel infoView)
            {
                if (value is InfoPanelType type)
                {
                    switch (type)
                    {
                        case InfoPanelType.Default:
                        // Default shares its branch with the default label, so any unmatched
                        // value, such as an undefined cast integer, gets the blue message styling.
                        default:
                            infoView.Container.BackgroundColor = Styles.StyleHelper.BrasaviaMessageBlueLightColor;
                            infoView.TextLabel.TextColor = Styles.StyleHelper.BrasaviaMessageBlueColor;
                            infoView.SvgImage.ForegroundColor = Styles.StyleHelper.BrasaviaMessageBlueColor;
                            break;
                        // SmallPrint switches to a white background with black text and a black
                        // icon.
                        case InfoPanelType.SmallPrint:
                            infoView.Container.BackgroundColor = Styles.StyleHelper.BrasaviaWhiteColor;
                            infoView.TextLabel.TextColor = Styles.StyleHelper.BrasaviaBlackColor;
                            infoView.SvgImage.ForegroundColor = Styles.StyleHelper.BrasaviaBlackColor;
                            break;
                    }
                }
            }
            return value;
        }

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create($"{nameof(Text)}", typeof(string), typeof(InfoPanel), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

    }
}
