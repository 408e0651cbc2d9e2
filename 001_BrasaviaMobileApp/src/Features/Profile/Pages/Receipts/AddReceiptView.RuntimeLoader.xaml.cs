/*
 * Builds the receipt page's controls at runtime by parsing the XAML markup tied to this page type.
 */
using Brasavia.Mobile.App.Extensions;
using Device = Xamarin.Forms.Device;
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Receipts
{
    public partial class
        AddReceiptView : BaseContentPage<AddReceiptViewModel>
    {
        private void __InitComponentRuntime()
        {
            // The type argument tells Xamarin.Forms which XAML resource to parse and apply to this
            // page instance.
            this.LoadFromXaml(typeof(AddReceiptView));
        }
    }
}
