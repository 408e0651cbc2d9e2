using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarPartsProductView : BaseContentPage<CarPartsProductViewModel>
    {
    }
    
}
