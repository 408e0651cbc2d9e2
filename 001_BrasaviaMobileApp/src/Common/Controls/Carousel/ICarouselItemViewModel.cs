/*
 * Carousel item contract: its position within a section, a selected flag, and selection and
 * unselection callbacks.
 */
namespace Brasavia.Mobile.App.Common.Controls.Carousel
{
    public interface ICarouselItemViewModel
    {
        int SectionPosition { get; set; }
        bool Selected { get; set; }
        void OnSelected();
        void OnUnSelected();
    }
}
