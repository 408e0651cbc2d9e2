/*
 * Code-behind for a popup page whose content is defined in compiled XAML, with no added logic.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarPartImportantInfoPopup : PopupPage
    {
        public CarPartImportantInfoPopup()
        {
            // Builds the XAML-defined content; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
