/*
 * Code-behind for a XAML-defined view, compiled at build time, adding no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusSection : ContentView
    {
        public StatusSection()
        {
            // Builds the child elements declared in the XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
