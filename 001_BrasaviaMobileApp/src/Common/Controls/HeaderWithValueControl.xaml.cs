/*
 * Defines a StackLayout-based control whose header text, value text and two label styles are
 * bindable properties. Each CLR property reads and writes through GetValue and SetValue, so
 * bindings and direct assignment share one stored value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderWithValueControl : StackLayout
    {
        /// <summary>
        /// Defaults to an empty string, so an unset header reads as empty rather than null; OneWay
        /// means changes flow only from the binding source into the control.
        /// </summary>
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(
            "Header",
            typeof(string),
            typeof(HeaderWithValueControl),
            string.Empty, BindingMode.OneWay);

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Created without a default value, so the style is null until something sets it.
        /// </summary>
        public static readonly BindableProperty HeaderLabelStyleProperty = BindableProperty.Create(
            nameof(HeaderLabelStyle),
            typeof(Style),
            typeof(HeaderWithValueControl));

        public Style HeaderLabelStyle
        {
            get { return (Style)GetValue(HeaderLabelStyleProperty); }
            set { SetValue(HeaderLabelStyleProperty, value); }
        }

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            "Value",
            typeof(string),
            typeof(HeaderWithValueControl),
            string.Empty, BindingMode.OneWay);

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static readonly BindableProperty ValueLabelStyleProperty = BindableProperty.Create(
            nameof(ValueLabelStyle),
            typeof(Style),
            typeof(HeaderWithValueControl));

        public Style ValueLabelStyle
        {
            get { return (Style)GetValue(ValueLabelStyleProperty); }
            set { SetValue(ValueLabelStyleProperty, value); }
        }

        /// <summary>
        /// InitializeComponent loads the compiled XAML for this partial class and must run before
        /// any of its named children are used.
        /// </summary>
        public HeaderWithValueControl()
        {
            InitializeComponent();
        }
    }
}
