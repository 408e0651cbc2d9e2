/*
 * Wish-lists page, with XAML compiled at build time and the generic base page typed to
 * WishListsViewModel.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WishListsView : BaseContentPage<WishListsViewModel>
    {
        public WishListsView()
        {
            // Builds the XAML-declared controls; without it the page shows nothing.
            InitializeComponent();
        }
    }
}
