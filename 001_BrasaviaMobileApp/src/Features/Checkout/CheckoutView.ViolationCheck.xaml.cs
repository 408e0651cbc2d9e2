using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Checkout
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
  {
    #region Methods

    /// <summary>
    /// Verifies if a checkout can proceed due to violations.
    /// </summary>
    public async Task<bool> VerifyCheckoutCanProceed()
    {
      if (HasViolation())
      {
        // The alert's result is returned as the proceed decision.
        return await DisplayActionConfirmationAlert(
          LocalizationResourceManager.Current["CheckoutView_ViolationAlert_Text"],
          LocalizationResourceManager.Current["CheckoutView_ViolationAlert_OkText"],
          LocalizationResourceManager.Current["CheckoutView_ViolationAlert_CancelText"]);
      }

      // Without violations, checkout goes on without prompting.
      return true;
    }

    private bool HasViolation()
    {
      // Scanning stops at the first article with violations; with no sections or articles the
      // result is false.
      foreach (var sectionVm in ViewModel.CheckoutSectionViewModels)
      {
        foreach (var itemVm in sectionVm.CheckoutArticleViewModels)
        {
          // Only a non-null Violations collection that holds at least one entry counts; an empty one
          // does not trigger the alert.
          if (itemVm.Violations != null && itemVm.Violations.Any())
          {
            return true;
          }
        }
      }

      return false;
    }

    #endregion Methods
  }
}
