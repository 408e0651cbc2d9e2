/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
namespace Brasavia.Mobile.App.Features.Checkout.Item.DeliveryOptions
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryGroupStoreSelectorView : ContentView
    {
        public DeliveryGroupStoreSelectorView()
        {
            // Builds the child elements declared in the paired XAML, so this call must run before
            // any named element is used.
            this.InitializeComponent();
        }
    }
}
