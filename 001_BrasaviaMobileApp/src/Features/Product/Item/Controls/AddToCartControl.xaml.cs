/*
 * Code-behind for a control whose layout lives in compiled XAML; construction only loads that
 * markup.
 */
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddToCartControl
    {
        public AddToCartControl()
        {
            InitializeComponent();
        }
    }
}
