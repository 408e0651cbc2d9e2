/*
 * A Grid-based view whose layout comes from XAML, compiled at build time.
 */
namespace Brasavia.Mobile.App.Features.Lists {
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WishListsItemView : Grid {
		
		public WishListsItemView() {
			// Loads the XAML-declared children; they don't exist before this call.
			this.InitializeComponent();
		}
	}
}
