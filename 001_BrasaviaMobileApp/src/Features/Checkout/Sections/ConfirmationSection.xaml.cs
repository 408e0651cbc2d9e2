/*
 * Code-behind for the confirmation section view; the constructor only loads its compiled XAML
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationSection : ContentView
    {
        public ConfirmationSection()
        {
            InitializeComponent();
        }
    }
}
