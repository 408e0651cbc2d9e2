/*
 * Cart page that loads its XAML, then attaches templates to the item list and the limitations
 * layout.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartView : BaseContentPage<CartViewModel>
    {
        public CartView()
        {
            // Must run first: ItemsList and LimitationsLayout are XAML-named fields that stay null
            // until this call loads the markup.
            InitializeComponent();
            // The rows and limitations are built in code (CartView.ItemTemplate and CartView.LimitationTemplate).
            ItemsList.ItemTemplate = CreateItemTemplate();
            BindableLayout.SetItemTemplate(LimitationsLayout, CreateCartLimitationTemplate());
        }
    }
}
