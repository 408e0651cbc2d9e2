/*
 * A ContentView whose content comes entirely from its compiled XAML, loaded in the constructor.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddToWishListSmallControl : ContentView
    {
        public AddToWishListSmallControl()
        {
            InitializeComponent();
        }
    }
}
