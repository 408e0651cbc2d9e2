/*
 * Code-behind whose only job is to load the view's XAML, which the XamlCompilation attribute
 * compiles ahead of time.
 */
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProductStockAndStoreView
{
    public ProductStockAndStoreView()
    {
        // Builds the children declared in XAML; named elements stay null until this call runs.
        InitializeComponent();
    }
}
