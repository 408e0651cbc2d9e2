using Brasavia.Mobile.App.Features.Car.Find.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarPartsFindView
    {
    }
}
