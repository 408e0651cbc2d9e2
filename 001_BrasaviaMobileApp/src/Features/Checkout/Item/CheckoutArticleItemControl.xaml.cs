/*
 * Shows a checkout article's image, setting it from the bound view model each time the binding
 * context changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Brasavia.Mobile.App.Features.Checkout.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutArticleItemControl : ContentView
    {
        public CheckoutArticleItemControl()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // Cleared first so a reused view never keeps the previous item's image when the new
            // context is not a matching view model.
            ImageInstance.Source = null;
            if (!(BindingContext is CheckoutArticleItemViewModel viewModel))
            {
                return;
            }
            ImageInstance.Source = viewModel.Image;
            base.OnBindingContextChanged();
        }
    }
}
