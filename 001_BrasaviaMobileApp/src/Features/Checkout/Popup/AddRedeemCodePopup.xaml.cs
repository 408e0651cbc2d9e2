/*
 * Code-behind for a popup page whose view-model type, AddRedeemCodePopupViewModel, is supplied
 * through BasePopupPage; the layout comes from its XAML, compiled at build time.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brasavia.Mobile.App.Common.Behaviors;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Features.AppShell;

namespace Brasavia.Mobile.App.Features.Checkout.Popup
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AddRedeemCodePopup : BasePopupPage<AddRedeemCodePopupViewModel>
  {
    public AddRedeemCodePopup()
    {
      // Builds the controls declared in the XAML; named elements are null until this runs.
      InitializeComponent();
    }
  }
}
