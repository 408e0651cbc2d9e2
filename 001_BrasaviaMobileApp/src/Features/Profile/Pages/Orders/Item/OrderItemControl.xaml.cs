/*
 * Code-behind for a reusable view whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderItemControl : ContentView
    {
        public OrderItemControl()
        {
            // Builds the XAML-declared children; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
