/*
 * Code-behind for a content view whose layout comes from XAML, compiled at build time through the
 * attribute.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TechnicalInformationProductSectionView : ContentView
    {
        public TechnicalInformationProductSectionView()
        {
            // Builds the XAML-declared children; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
