/*
 * Code-behind that only builds its markup-declared layout when the control is constructed.
 */
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddToWishListControl
    {
        public AddToWishListControl()
        {
            // This must run before any element named in the markup is used.
            InitializeComponent();
        }
    }
}
