/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from its build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChemicalInformationViewV2 : ContentView
    {
        public ChemicalInformationViewV2()
        {
            // Builds the XAML-defined child elements; they don't exist until this runs.
            InitializeComponent();
        }
    }
}
