/*
 * Code-behind for a reusable Xamarin.Forms view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryOptionItemControl : ContentView
    {
        public DeliveryOptionItemControl()
        {
            // Builds the child views declared in the XAML; without this call the control shows
            // nothing.
            InitializeComponent();
        }
    }
}
