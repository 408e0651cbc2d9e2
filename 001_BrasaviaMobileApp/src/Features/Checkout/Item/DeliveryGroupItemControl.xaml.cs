/*
 * Code-behind for a Xamarin.Forms view whose layout is built from its compiled XAML when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout.Item
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliveryGroupItemControl : ContentView
	{
		public DeliveryGroupItemControl()
		{
			InitializeComponent();
		}
	}
}
