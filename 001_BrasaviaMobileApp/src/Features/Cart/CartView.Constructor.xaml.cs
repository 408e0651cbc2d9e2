/*
 * Constructs the cart page, bound to its cart view model type through the generic base page.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartView : BaseContentPage<CartViewModel>
    {
        public CartView()
        {
            // Loads the compiled XAML layout, so controls declared in markup exist only after this
            // call.
            InitializeComponent();
        }
    }
}
