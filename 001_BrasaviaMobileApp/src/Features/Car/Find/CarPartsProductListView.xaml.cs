/*
 * Code-behind for a XAML page typed on CarPartsProductListViewModel through the
 * LorderenBaseContentPage base; its shown code only loads the page's markup.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Features.Car.Find.Controls;
using Brasavia.Mobile.App.Features.Car.Product;
using Brasavia.Mobile.App.Features.Product.Item;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    // Android list cahce doesn't work when navigating back, hence the slower virtualization

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarPartsProductListView : LorderenBaseContentPage<CarPartsProductListViewModel>
    {
        public CarPartsProductListView()
        {
            // Builds the page from its XAML, compiled ahead of time per the XamlCompilation
            // attribute; named elements from the markup are unset until this runs.
            InitializeComponent();
        }
    }
}
