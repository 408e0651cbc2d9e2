/*
 * Shows one product image thumbnail and passes taps to the parent carousel. A binding-context
 * change reloads the small image, and a tap asks the parent's view model to select this image's
 * section position.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Image
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductImageThumbnailControl : ContentView
    {
        public ProductImageThumbnailControl()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // Cleared first so a context of another type leaves no stale image.
            ImageInstance.Source = null;

            if (!(BindingContext is ProductImageViewModel productImageViewModel))
            {
                return;
            }

            ImageInstance.Source = productImageViewModel.SmallImageUrl;

            base.OnBindingContextChanged();
        }

        private void Item_OnTapped(object sender, EventArgs e)
        {
            // Taps do nothing unless both this control and its parent carry the expected view
            // models.
            if (!(BindingContext is ProductImageViewModel productImageViewModel))
            {
                return;
            }

            (Parent.BindingContext as ProductImageControlViewModel)?.Carousel.Select.Execute(productImageViewModel
                .SectionPosition);
        }
    }
}
