/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentsProductSectionView : ContentView
    {
        public DocumentsProductSectionView()
        {
            // Loads the XAML-declared child elements; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
