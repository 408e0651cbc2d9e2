/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickupAndStoreSection : ContentView
    {
        public PickupAndStoreSection()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
