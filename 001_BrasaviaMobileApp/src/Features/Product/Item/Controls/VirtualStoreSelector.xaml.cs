/*
 * Code-behind for a FlexLayout control whose children are declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    /// <summary>
    /// Xaml code behind for selector
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VirtualStoreSelector : FlexLayout
    {
        public VirtualStoreSelector()
        {
            // Loads the XAML-declared children, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
