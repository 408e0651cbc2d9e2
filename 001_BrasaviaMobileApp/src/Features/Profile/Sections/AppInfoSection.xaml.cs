/*
 * Xamarin.Forms view backed by XAML that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Sections {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppInfoSection : ContentView {
		public AppInfoSection ()
		{
			// Loads the XAML content; named elements stay null before this call.
			InitializeComponent ();
		}
    }
}
