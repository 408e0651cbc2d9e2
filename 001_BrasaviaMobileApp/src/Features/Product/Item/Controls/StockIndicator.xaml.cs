/*
 * Code-behind for a FlexLayout control whose children and settings come from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockIndicator : FlexLayout
    {
        public StockIndicator()
        {
            // Loads the XAML-declared content; without this call the layout stays empty.
            this.InitializeComponent();
        }
    }
}
