/*
 * Code-behind for a XAML content view whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSettingsSection : ContentView
    {
        public AppSettingsSection()
        {
            // Loads the paired XAML; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
