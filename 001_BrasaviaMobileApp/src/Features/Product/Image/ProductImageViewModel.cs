/*
 * A carousel item holding one product image in three sizes. SectionPosition and Selected raise
 * change notifications through Set. The overridable select hooks only toggle Selected.
 */
namespace Brasavia.Mobile.App.Features.Product.Image
{
    public class ProductImageViewModel : Common.MinimalBaseViewModel, Common.Controls.Carousel.ICarouselItemViewModel
    {
        /// <summary>
        /// Plain auto-properties, so changing a URL after binding raises no change notification.
        /// </summary>
        public string SmallImageUrl { get; set; }
        public string LargeImageUrl { get; set; }
        public string XLargeImageUrl { get; set; }

        private int _sectionPosition;
        public int SectionPosition { get => _sectionPosition; set => Set(ref _sectionPosition, value); }

        private bool _selected;
        public bool Selected { get => _selected; set => Set(ref _selected, value); }

        public virtual void OnSelected()
        {
            Selected = true;
        }

        public virtual void OnUnSelected()
        {
            Selected = false;
        }
    }
}
