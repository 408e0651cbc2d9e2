using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Cart
{
    public partial class CartItemView : Grid
    {
    }
}
