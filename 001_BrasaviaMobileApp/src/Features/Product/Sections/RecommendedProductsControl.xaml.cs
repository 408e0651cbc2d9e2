/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecommendedProductsControl : ContentView
    {
        public RecommendedProductsControl()
        {
            // Builds the child elements declared in the XAML, so it must run before the view is
            // used.
            InitializeComponent();
        }
    }
}
