/*
 * Exposes a settings row's text, optional icon and arrow flag as bindable properties for its XAML
 * layout. HasIcon is computed from Icon and has no bindable property of its own, so Icon's change
 * callback raises a change notice for HasIcon.
 */
namespace Brasavia.Mobile.App.Features.Profile.Controls
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// A settings row: optional SVG icon, text and an optional arrow. Taps come through the
    /// row's own gesture recognizers.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsRow : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SettingsRow), string.Empty);

        /// <summary>
        /// Without this callback, bindings on HasIcon would not be told to read it again after Icon
        /// changes, because HasIcon is a plain computed property.
        /// </summary>
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(SettingsRow), null,
            propertyChanged: (b, o, n) => ((SettingsRow)b).OnPropertyChanged(nameof(HasIcon)));

        public static readonly BindableProperty ShowArrowProperty = BindableProperty.Create(nameof(ShowArrow), typeof(bool), typeof(SettingsRow), true);

        public SettingsRow()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Null and the empty string both count as no icon.
        /// </summary>
        public bool HasIcon => !string.IsNullOrEmpty(Icon);

        public bool ShowArrow
        {
            get => (bool)GetValue(ShowArrowProperty);
            set => SetValue(ShowArrowProperty, value);
        }
    }
}
