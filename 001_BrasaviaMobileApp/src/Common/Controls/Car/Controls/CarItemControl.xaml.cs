/*
 * Code-behind for a XAML-compiled content view whose constructor just loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls.Car.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarItemControl : ContentView
	{
		public CarItemControl()
		{
			// Builds the child views declared in the XAML.
			InitializeComponent();
		}
	}
}
