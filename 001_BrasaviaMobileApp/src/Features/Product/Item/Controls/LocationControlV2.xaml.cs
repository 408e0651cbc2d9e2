/*
 * Code-behind whose constructor only calls InitializeComponent, which loads this view's
 * XAML-compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationControlV2
    {
        public LocationControlV2()
        {
            InitializeComponent();
        }
    }
}
