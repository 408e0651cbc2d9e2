/*
 * Code-behind for a view whose layout comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SavedCarsControl : ContentView
    {
        public SavedCarsControl()
        {
            // Loads the elements declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
