/*
 * Exposes a header text and a toggle state as bindable properties for the row's XAML layout.
 * IsToggled binds two-way by default, so a change made on the row flows back to the bound source
 * without the page setting a mode.
 */
namespace Brasavia.Mobile.App.Features.Profile.Controls
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// A settings row with a header and a switch; IsToggled binds two-way.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsRowWithSwitch : ContentView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(string), typeof(SettingsRowWithSwitch), string.Empty);

        /// <summary>
        /// Defaults to false, so a row with no binding starts switched off.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(SettingsRowWithSwitch), false, BindingMode.TwoWay);

        public SettingsRowWithSwitch()
        {
            InitializeComponent();
        }

        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }
    }
}
