/*
 * Grid-based view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WishListItemView : Grid
    {
        public WishListItemView()
        {
            // Builds the children declared in the XAML; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}
