/*
 * Reusable view whose layout is defined entirely in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Lists.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationBox : ContentView
    {
        public LocationBox()
        {
            // Without this call the XAML content never loads.
            InitializeComponent();
        }
    }
}
