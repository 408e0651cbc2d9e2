/*
 * Holds the carousel of product images for a popup page. The carousel is created once in the
 * constructor and exposed read-only, so bindings always see the same instance.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Carousel;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Logging;

namespace Brasavia.Mobile.App.Features.Product.Image
{
    public class ProductImageControlViewModel : PopUpPageBaseViewModel
    {
        public CarouselViewModel<ProductImageViewModel> Carousel { get; }

        public ProductImageControlViewModel()
        {           
            Carousel = new CarouselViewModel<ProductImageViewModel>();
        }
    }
}
