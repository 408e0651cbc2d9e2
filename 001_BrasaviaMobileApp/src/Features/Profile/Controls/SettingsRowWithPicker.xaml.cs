/*
 * A reusable settings row that exposes a caption, a list of choices and the chosen value as
 * bindable properties, so a page can bind them to its view model. Tapping the row hands input
 * focus to the picker.
 */
namespace Brasavia.Mobile.App.Features.Profile.Controls
{
    using System.Collections;
    using System.CodeDom.Compiler;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsRowWithPicker : ContentView
    {
        /// <summary>
        /// Defaults to null, so ItemSource returns null until a list is bound or set. Any value
        /// assigned must implement IList because the getter casts to it.
        /// </summary>
        public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create("ItemSource",
            typeof(IList),
            typeof(SettingsRowWithPicker), null, BindingMode.TwoWay);

        /// <summary>
        /// Defaults to an empty string rather than null. It binds two-way, so a value set here is
        /// written back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedProperty = BindableProperty.Create("Selected", typeof(object),
            typeof(SettingsRowWithPicker), string.Empty, BindingMode.TwoWay);

        public static readonly BindableProperty LabelProperty = BindableProperty.Create("Label", typeof(string),
            typeof(SettingsRowWithPicker), string.Empty, BindingMode.TwoWay);

        public SettingsRowWithPicker()
        {
            // Builds the XAML element tree. PickerInstance is only usable after this call.
            InitializeComponent();
        }

        public IList ItemSource
        {
            get => (IList)GetValue(ItemSourceProperty);
            set => SetValue(ItemSourceProperty, value);
        }

        public object Selected
        {
            get => GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        /// <summary>
        /// Tap handler that gives focus to PickerInstance. On a Xamarin.Forms Picker, gaining focus
        /// opens its selection dialog.
        /// </summary>
        private void TapGestureRecognizer_OnTapped(object sender, System.EventArgs e)
        {
            PickerInstance.Focus();
        }
    }
}
