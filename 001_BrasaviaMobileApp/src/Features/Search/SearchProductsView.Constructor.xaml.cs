/*
 * Defines the parameterless constructor for the search products page, which is tied to its view
 * model through the generic base page, and builds its compiled XAML layout.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Extensions;
using Brasavia.Mobile.App.Features.Product.Item;
using Brasavia.Mobile.App.Services.BarcodeScanners;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Grid = Xamarin.Forms.Grid;

namespace Brasavia.Mobile.App.Features.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProductsView : BaseContentPage<SearchProductsViewModel>
    {
        public SearchProductsView()
        {
            // Builds the controls declared in XAML, so any code here that uses named elements must
            // come after this call.
            InitializeComponent();
        }
    }
}
