/*
 * Code-behind whose constructor builds this cell from its XAML markup, which is compiled at build
 * time.
 */
using Brasavia.Mobile.App.Features.Store;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Store.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectStorePopupViewCell
    {
        public SelectStorePopupViewCell ()
        {
            // Without this call the cell's XAML-declared content is never created.
            InitializeComponent ();
        }
    }
}
