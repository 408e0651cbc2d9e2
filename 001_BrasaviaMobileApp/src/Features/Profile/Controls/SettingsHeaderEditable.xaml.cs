using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Controls
{
    /// <summary>
    /// Defines the <see cref="SettingsHeaderEditable" />
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsHeaderEditable : ContentView
    {
        /// <summary>
        /// Defines the ValueProperty
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty
            .Create(nameof(Value),                          // Property
                    typeof(string),                         // PropertyType
                    typeof(SettingsHeaderEditable),          // DeclaringType
                    string.Empty,                           // Default Value
                    BindingMode.TwoWay);                    // Default BindingMode

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsHeaderEditable"/> class.
        /// </summary>
        public SettingsHeaderEditable() => InitializeComponent();

        /// <summary>
        /// Gets or sets the Value
        /// </summary>
        public string Value
        {
            // The header's title label and icon both bind to this value through MainInstance, so
            // one change updates both. It reads as an empty string until set.
            get => (string)GetValue(ValueProperty);
            // ValueProperty defaults to TwoWay, so a value set here is also written back to a
            // bound source.
            set => SetValue(ValueProperty, value);
        }
    }
}
