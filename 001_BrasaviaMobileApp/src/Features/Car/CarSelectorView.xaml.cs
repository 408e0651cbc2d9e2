/*
 * Code-behind for a XAML page compiled at build time, built on BaseContentPage with
 * CarSelectorViewModel.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarSelectorView : BaseContentPage<CarSelectorViewModel>
    {
        public CarSelectorView()
        {
            // Loads the compiled XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
