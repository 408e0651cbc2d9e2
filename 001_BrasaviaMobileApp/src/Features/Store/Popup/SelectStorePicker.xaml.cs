using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Store.Popup
{
    /// <summary>
    /// Select Store Picker View used to select store.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectStorePicker : ContentView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectStorePicker"/> class.
        /// </summary>
        public SelectStorePicker()
        {
            // Builds the button from the compiled XAML; its Select and Title bindings expect a
            // SelectStorePickerViewModel binding context.
            this.InitializeComponent();
        }
    }
}
