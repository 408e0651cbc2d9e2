/*
 * Code-behind for a Grid view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Cart
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CartItemView : Grid
	{
		public CartItemView()
		{
			// Builds the children declared in XAML; without this call the grid stays empty.
			InitializeComponent();
        }
	}
}
