/*
 * Code-behind for a cart page whose layout comes from its XAML, compiled at build time, and which
 * is tied to CartViewModel through the generic BaseContentPage base.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VM = Brasavia.Mobile.App.Features.ViewModelLocator;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Cart.Popup.Delete;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Brasavia.Mobile.App.Features.Store.Popup;
using static Brasavia.Mobile.App.Common.Controls.List.PickableList;
using Brasavia.Mobile.App.Common.Controls.Payment;
using Brasavia.Mobile.App.Features.Cart.Popup.ProductAttributes;
using Brasavia.Mobile.App.Features.Cart.Popup.CheckoutType;

namespace Brasavia.Mobile.App.Features.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartView : BaseContentPage<CartViewModel>
    {
        public CartView()
        {
            // Builds the elements declared in the XAML, so any code touching named elements must
            // run after this call.
            InitializeComponent();
        }
    }
}
