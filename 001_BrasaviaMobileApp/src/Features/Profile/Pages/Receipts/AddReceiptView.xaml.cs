/*
 * Code-behind for a XAML-compiled page, tied to AddReceiptViewModel through the generic
 * BaseContentPage base class.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AddReceiptView : BaseContentPage<AddReceiptViewModel>
  {
    public AddReceiptView()
    {
      // Builds the controls declared in the paired XAML file, so they exist before the page is
      // used.
      InitializeComponent();
    }
  }
}
