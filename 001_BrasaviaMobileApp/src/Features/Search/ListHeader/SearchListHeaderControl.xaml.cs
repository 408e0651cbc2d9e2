/*
 * Code-behind for a Grid-based list header whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Search.ListHeader
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchListHeaderControl : Grid
    {
        public SearchListHeaderControl()
        {
            // Builds the XAML-defined children, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
