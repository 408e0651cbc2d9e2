/*
 * Code-behind for a content view whose XAML is compiled at build time; it adds no logic of its
 * own.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VirtualStoreSelectorV2 : ContentView
    {
        public VirtualStoreSelectorV2()
        {
            // Builds the child controls declared in the XAML, so named elements exist only after
            // this call.
            InitializeComponent();
        }
    }
}
