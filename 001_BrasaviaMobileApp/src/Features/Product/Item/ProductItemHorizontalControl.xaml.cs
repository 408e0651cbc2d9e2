/*
 * Code-behind for a horizontal product item view that shows the image of a
 * FakeProductItemViewModel binding context and refreshes it whenever that context changes.
 */
using Brasavia.Mobile.App.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductItemHorizontalControl : ContentView
    {
        public ProductItemHorizontalControl()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // Cleared first so the view never keeps a previous item's image when the new context
            // is null or another type.
            ImageInstance.Source = null;
            if (!(BindingContext is FakeProductItemViewModel viewModel))
            {
                return;
            }

            ImageInstance.Source = viewModel.Image;

            base.OnBindingContextChanged();
        }
    }
}
