/*
 * Xamarin.Forms view whose content is loaded from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StockAndLocationView : ContentView
	{
		public StockAndLocationView()
		{
			// Builds the XAML-defined child elements.
			InitializeComponent();
		}
	}
}
