/*
 * Code-behind for a XAML-compiled content view whose constructor only loads its markup-defined
 * layout.
 */
using Brasavia.Mobile.App.Business.Common.Service.Customer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickupPersonSection : ContentView
    {
        public PickupPersonSection()
        {
            // Builds the XAML-declared controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
