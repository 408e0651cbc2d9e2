/*
 * Messenger payload announcing the carousel's newly selected item and its position. Selected is
 * null when no item has that position.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Brasavia.Mobile.App.Common.Controls.Carousel
{
    public class CarouselSelectedChangedMessage<T> : MessageBase where T : ICarouselItemViewModel
    {
        public T Selected { get; }

        public int SectionPosition { get; }

        public CarouselSelectedChangedMessage(T selected, int sectionPosition, object sender) : base(sender)
        {
            Selected = selected;
            SectionPosition = sectionPosition;
        }
    }
}
