/*
 * Code-behind for a Xamarin.Forms view whose content is declared in its paired XAML and compiled
 * at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentInformationSection : ContentView
    {
        public PaymentInformationSection()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
