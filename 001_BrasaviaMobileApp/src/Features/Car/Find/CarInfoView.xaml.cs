/*
 * Code-behind for the car info page; its constructor only builds the compiled XAML layout for the
 * page.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarInfoView : LorderenBaseContentPage<CarInfoViewModel>
    {
        public CarInfoView()
        {
            InitializeComponent();
        }
    }
}
