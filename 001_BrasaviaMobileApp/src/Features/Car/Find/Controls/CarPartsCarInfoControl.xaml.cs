/*
 * Code-behind for a XAML-defined content view; its constructor only loads the compiled markup.
 */
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarPartsCarInfoControl : ContentView
    {
        public CarPartsCarInfoControl()
        {
            // Builds the children declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
