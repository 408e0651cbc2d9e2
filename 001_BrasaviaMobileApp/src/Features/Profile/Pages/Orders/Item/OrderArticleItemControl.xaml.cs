/*
 * A XAML-compiled view that shows an order article's image, setting the image source by hand
 * whenever its binding context changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.Orders.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderArticleItemControl : ContentView
    {
        public OrderArticleItemControl()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // Clearing first keeps a reused view from showing the previous item's image.
            ImageInstance.Source = null;
            
            if (!(BindingContext is OrderArticleItemViewModel order))
            {
                // This return also skips the base call.
                return;
            }
            
            ImageInstance.Source = order.Image;
            
            base.OnBindingContextChanged();
        }
    }
}
