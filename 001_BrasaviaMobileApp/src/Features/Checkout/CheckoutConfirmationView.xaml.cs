/*
 * Checkout confirmation page whose layout comes from compiled XAML, typed to
 * CheckoutConfirmationViewModel through its generic base page.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutConfirmationView : BaseContentPage<CheckoutConfirmationViewModel>
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in the page's XAML.
        /// </summary>
        public CheckoutConfirmationView() => InitializeComponent();
    }
}
