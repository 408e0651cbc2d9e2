/*
 * Code-behind for a Xamarin.Forms view; its constructor only builds the layout defined in compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BeforeSearchView : ContentView
    {
        public BeforeSearchView()
        {
            InitializeComponent();
        }
    }
}
