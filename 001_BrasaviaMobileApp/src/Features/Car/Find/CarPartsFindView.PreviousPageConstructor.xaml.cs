/*
 * Adds a constructor to the compiled-XAML find page that stores a previous-page template before
 * loading the page's XAML.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Car.Offers.Details;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarPartsFindView : LorderenBaseContentPage<CarPartsFindViewModel>
    {
        public CarPartsFindView(PreviousPageTemplate previousPageTemplate)
        {
            // Set before InitializeComponent so the template is already in place while the XAML
            // content is built.
            PreviousPageTemplate = previousPageTemplate;
            InitializeComponent();
        }
    }
}
