/*
 * A XAML-compiled StackLayout whose code-behind only loads the layout declared in its markup.
 */
using Xamarin.CommunityToolkit.UI.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LargePriceControl : StackLayout
	{
		public LargePriceControl ()
		{
			// Builds the child views declared in the XAML; without this call the layout has none
			// of them.
			InitializeComponent ();
		}
	}
}
