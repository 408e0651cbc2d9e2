/*
 * Code-behind for a Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RelatedProductsControl : Xamarin.Forms.ContentView
    {
        public RelatedProductsControl()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
