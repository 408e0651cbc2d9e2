/*
 * Code-behind for a XAML popup page, with its view model type set by the generic base popup class.
 */
using Brasavia.Mobile.App.Common.Controls.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Store.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectStorePopup : BasePopupPage<SelectStorePopupViewModel>
    {
        public SelectStorePopup()
        {
            // Builds the controls declared in the compiled XAML.
            InitializeComponent();
        }
    }
}
