/*
 * Holds one onboarding carousel card: a title, a text and a background video, plus the card's
 * position and selection flag. The carousel calls OnSelected and OnUnSelected, which flip Selected
 * and play or pause the card's video.
 */
using GalaSoft.MvvmLight;
using Brasavia.Mobile.App.Common.Controls.Video;
using Brasavia.Mobile.App.Common.Controls.Carousel;

namespace Brasavia.Mobile.App.Features.Startup
{
    public class BoardingCardViewModel : ObservableObject, ICarouselItemViewModel
    {
        int _sectionPosition;
        public string Title { get; set; }

        public string Text { get; set; }

        public BackgroundVideoViewModel BackgroundVideo { get; set; }

        bool _selected;

        /// <summary>
        /// BackgroundVideo must be assigned before the carousel selects or unselects the card.
        /// </summary>
        public void OnSelected()
        {
            Selected = true;
            BackgroundVideo.Play();
        }

        public void OnUnSelected()
        {
            Selected = false;
            BackgroundVideo.Pause();
        }

        /// <summary>
        /// Set raises PropertyChanged only when the new value differs from the stored one.
        /// </summary>
        public int SectionPosition
        {
            get
            {
                return _sectionPosition;
            }
            set
            {
                Set(ref _sectionPosition, value);
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                Set(ref _selected, value);
            }
        }
    }
}
