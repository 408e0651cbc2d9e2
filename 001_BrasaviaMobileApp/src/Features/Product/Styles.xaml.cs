/*
 * Code-behind for a XAML-compiled resource dictionary whose entries load on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brasavia.Mobile.App.Styles;

namespace Brasavia.Mobile.App.Features.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Fills the dictionary from its XAML; without this call it stays empty.
            InitializeComponent();
        }
    }
}
