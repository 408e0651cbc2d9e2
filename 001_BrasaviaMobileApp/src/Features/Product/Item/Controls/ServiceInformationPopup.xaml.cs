/*
 * A popup page whose XAML is compiled at build time, typed to its view model through the generic
 * base class.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item.Controls
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ServiceInformationPopup : BasePopupPage<ServiceInformationPopupViewModel>
    {
        public ServiceInformationPopup ()
        {
            // Builds the controls declared in the XAML, so they exist before the page is used.
            InitializeComponent ();
        }
    }
}
