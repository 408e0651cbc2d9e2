/*
 * Code-behind for a popup page built on the generic base popup, typed to the filter-products view
 * model.
 */
using Brasavia.Mobile.App.Features.Find.SortBy;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Find.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterProductsPopup : Common.Controls.Popup.BasePopupPage<FilterProductsPopupViewModel>
    {
        public FilterProductsPopup()
        {
            // Builds the controls from the paired compiled XAML before anything can use them.
            InitializeComponent();
        }
    }
}
