/*
 * Code-behind for a StackLayout whose child views are all declared in its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnergyDeclarationControl : StackLayout
    {
        public EnergyDeclarationControl()
        {
            // Creates the XAML-declared children; without this call the layout stays empty.
            InitializeComponent();
        }
    }

}
