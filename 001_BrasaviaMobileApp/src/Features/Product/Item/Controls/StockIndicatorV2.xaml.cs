/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockIndicatorV2 : ContentView
    {
        public StockIndicatorV2()
        {
            // Builds the elements declared in the paired XAML, so it must run before they are
            // used.
            InitializeComponent();
        }
    }
}
