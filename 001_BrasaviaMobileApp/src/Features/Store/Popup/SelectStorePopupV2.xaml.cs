/*
 * Code-behind for a popup page typed on SelectStorePopupV2ViewModel through BasePopupPage; it only
 * loads its XAML, which is compiled at build time.
 */
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Features.AppShell;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Store.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectStorePopupV2 : BasePopupPage<SelectStorePopupV2ViewModel>
    {
        public SelectStorePopupV2()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call
            // returns.
            InitializeComponent();
        }
    }
}
