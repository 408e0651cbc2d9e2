/*
 * Code-behind for a Xamarin.Forms view whose layout comes from its build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Car.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarDetailInfoControl : ContentView
    {
        public CarDetailInfoControl()
        {
            // Creates the elements declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
