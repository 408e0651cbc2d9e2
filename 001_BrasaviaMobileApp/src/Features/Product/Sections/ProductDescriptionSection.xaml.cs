/*
 * Content view whose layout is built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDescriptionSection : ContentView
    {
        public ProductDescriptionSection()
        {
            // Builds the XAML layout; named elements stay null until then.
            InitializeComponent();
        }
    }
}
