/*
 * Defines a content view with no logic of its own; its layout is compiled from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoOrdersMessageView : ContentView
    {
        public NoOrdersMessageView()
        {
            // Builds the view from its compiled XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
