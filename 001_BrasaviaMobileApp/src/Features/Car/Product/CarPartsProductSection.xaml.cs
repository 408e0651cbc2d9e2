/*
 * Reusable Xamarin.Forms view whose layout comes from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarPartsProductSection : ContentView
    {
        public CarPartsProductSection()
        {
            // Builds the XAML-defined children, so named elements are unset until this call.
            InitializeComponent();
        }
    }
}
