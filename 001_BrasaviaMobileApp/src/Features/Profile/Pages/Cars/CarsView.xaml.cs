/*
 * Code-behind for a page whose XAML is compiled at build time, with CarsViewModel as its base
 * page's type argument.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Cars
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarsView : BaseContentPage<CarsViewModel>
    {
        public CarsView()
        {
            // Builds the controls declared in the XAML; fields for named elements stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
