/*
 * Checkout page whose layout comes from compiled XAML and whose view model type is fixed as
 * CheckoutViewModel through its generic base page.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Controls;
using Brasavia.Mobile.App.Features.CheckoutAddressPopup;
using Brasavia.Mobile.App.Features.PostCodePopup;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutView : BaseContentPage<CheckoutViewModel>
    {
        public CheckoutView()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call
            // finishes.
            InitializeComponent();
        }
    }
}
