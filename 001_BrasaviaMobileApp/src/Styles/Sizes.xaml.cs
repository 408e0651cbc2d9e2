/*
 * Code-behind for the XAML-defined Sizes class, with its XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;
using Brasavia.Mobile.App.Styles;

namespace Brasavia.Mobile.App.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sizes
    {
        public Sizes()
        {
            // Loads the paired XAML markup into this instance.
            InitializeComponent();
        }
    }
}
