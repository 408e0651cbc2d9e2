/*
 * Code-behind for a checkout section view whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherInformationSection : ContentView
    {
        public OtherInformationSection()
        {
            // Builds the XAML-declared controls, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
