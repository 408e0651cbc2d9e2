/*
 * Code-behind for a popup page bound to SearchPopupViewModel, whose only code is a constructor
 * that builds the page from its compiled XAML.
 */
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Features.AppShell;
using GalaSoft.MvvmLight.Command;
using Rg.Plugins.Popup.Pages;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Search.ListHeader.Popup
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class SearchFilterPopup : BasePopupPage<SearchPopupViewModel>
  {
    public SearchFilterPopup()
    {
      // Creates the elements declared in the XAML, so fields for named elements are set only after
      // this call returns.
      InitializeComponent();
    }

  }
}
