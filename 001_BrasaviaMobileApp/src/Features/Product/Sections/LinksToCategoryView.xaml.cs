/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Sections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LinksToCategoryView : ContentView
    {
        public LinksToCategoryView()
        {
            // Loads the XAML-declared content; without this call the view would stay empty.
            InitializeComponent();
        }
    }
}
