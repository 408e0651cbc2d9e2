/*
 * Code-behind for a XAML resource dictionary that is compiled at build time; constructing it loads
 * the resources declared in its markup.
 */
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Image;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Cart
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Loads the XAML-declared resources into this dictionary; without this call the
            // dictionary stays empty.
            InitializeComponent();
        }
    }
}
