/*
 * Header view for a product page that fades in an overlay and shifts itself as the page scrolls,
 * and keeps a thumbnail strip centered on the carousel's selected image. AttachListeners
 * subscribes to carousel selection messages and DetachListeners unsubscribes. OnScroll takes the
 * scroll offset, compares it with the view model's TopSectionHeight and remembers the offset
 * between calls.
 */
using System;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Controls.Carousel;
using Brasavia.Mobile.App.Features.Product.Image;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Product.Header
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductTopView : ContentView
    {
        private double _lastScrollValue;

        private ProductTopViewModel ViewModel => BindingContext as ProductTopViewModel;

        public ProductTopView()
        {
            InitializeComponent();
        }

        public void AttachListeners()
        {
            Messenger.Default.Register(this, (CarouselSelectedChangedMessage<ProductImageViewModel> m) =>
            {
                // Centers the thumbnail at the section position carried by the message.
                ImageThumbnails.ScrollTo(m.SectionPosition, position: ScrollToPosition.Center);
            });
        }

        public void DetachListeners()
        {
            // On Android, a scrolled view has its overlay hidden and translation reset after a 50
            // ms delay, run on the UI thread because the continuation runs elsewhere.
            if (Device.RuntimePlatform == Device.Android)
            {
                if (_lastScrollValue != 0)
                {
                    Task.Delay(50).ContinueWith((testc) =>
                    {
                        ViewModelLocator.Dispatcher.RunOnUiThread(() =>
                        {
                            TouchTopFadeControl.IsVisible = false;
                            TranslationY = 0;
                        });
                    }).ConfigureAwait(false);
                }
            }

            Messenger.Default.Unregister<CarouselSelectedChangedMessage<ProductImageViewModel>>(this);
        }

        public void OnScroll(double scrolled)
        {
            var top = ViewModel.TopSectionHeight;

            // Until the height is known, scrolling is ignored, since the opacity below divides by
            // it.
            if (top == 0)
            {
                return;
            }

            var remainder = top - scrolled;

            if (remainder > 0)
            {
                // Changes of 0.1 or less since the previous call are skipped.
                if (Math.Abs(scrolled - _lastScrollValue) > 0.1)
                {
                    // With top 200 and scrolled 50, remainder is 150 and opacity is 1 - 150/200 =
                    // 0.25, reaching 1 as the top section scrolls away.
                    var newOpacity = 1 - remainder / top;

                    if (newOpacity < 0)
                    {
                        newOpacity = 0;
                    }

                    if (newOpacity > 1)
                    {
                        newOpacity = 1;
                    }

                    if (!TouchTopFadeControl.IsVisible)
                    {
                        TouchTopFadeControl.IsVisible = true;
                    }
                    newOpacity = Math.Round(newOpacity, 2);

                    if (TouchTopFadeControl.Opacity != newOpacity)
                    {
                        TouchTopFadeControl.Opacity = newOpacity;
                    }

                    // The header moves at half the scroll speed, so scrolled 50 gives TranslationY
                    // 25.
                    var newTranslation = scrolled / 2;

                    if (newTranslation <= top && TranslationY != newTranslation)
                    {
                        TranslationY = newTranslation;
                    }
                }
            }
            else
            {
                // Past the top section, the overlay is hidden and the header returns to its
                // resting position.
                if (TouchTopFadeControl.IsVisible)
                {
                    TouchTopFadeControl.IsVisible = false;
                }

                if (TranslationY != 0)
                {
                    TranslationY = 0;
                }
            }

            // Recorded on every call past the zero-height check, so the threshold above compares
            // against the previous offset.
            _lastScrollValue = scrolled;
        }
    }
}
