/*
 * Code-behind for a XAML-defined view used in checkout, whose constructor only loads the markup
 * compiled at build time.
 */
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherPickupPersonSection : ContentView
    {
        public OtherPickupPersonSection()
        {
            // Builds the elements declared in XAML; without this call the view renders empty.
            InitializeComponent();
        }
    }
}
