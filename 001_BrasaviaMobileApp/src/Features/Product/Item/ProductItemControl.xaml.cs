/*
 * Shows a product item and sets its cached image from the bound ProductItemViewModel whenever the
 * binding context changes.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Item
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductItemControl : ContentView
    {
        public ProductItemControl()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // Cleared first, so a context that isn't a ProductItemViewModel leaves no earlier
            // image shown.
            CacheImageInstance.Source = null;
            if (!(BindingContext is ProductItemViewModel viewModel))
                return;

            CacheImageInstance.Source = viewModel.Image;
            // The base handler runs only when the context is a ProductItemViewModel.
            base.OnBindingContextChanged();
        }
    }
}
