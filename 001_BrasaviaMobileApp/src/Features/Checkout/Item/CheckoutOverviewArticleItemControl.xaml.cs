/*
 * Shows one checkout article's image, refreshing it whenever the view's binding context changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Checkout.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutOverviewArticleItemControl : ContentView
    {
        public CheckoutOverviewArticleItemControl() => InitializeComponent();

        protected override void OnBindingContextChanged()
        {
            // Cleared first so a reused view never keeps the previous item's image when the new
            // context is null or not an article view model.
            ImageInstance.Source = null;

            if (!(BindingContext is CheckoutOverviewArticleItemViewModel item)) return;

            ImageInstance.Source = item.Image;

            base.OnBindingContextChanged();
        }
    }
}
