/*
 * Code-behind that fills a Xamarin.Forms resource dictionary from its XAML.
 */
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Styles
{
	public partial class Fonts : ResourceDictionary
	{
		public Fonts()
		{
			// Loads the XAML entries; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
