/*
 * Drives the onboarding screen: it builds a carousel of two cards, each with a looping background
 * video, one of them picked by app language. Entering the page hooks the carousel's last-next tap
 * to navigation, reloads any unloaded videos and resumes the selected card's video. Leaving,
 * skipping or finishing unloads every video and, for skip or finish, navigates to the sign-up
 * page.
 */
using System;
using GalaSoft.MvvmLight;
using System.Threading.Tasks;
using System.Collections.Generic;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Carousel;
using Brasavia.Mobile.App.Common.Controls.Video;
using Brasavia.Mobile.App.Common.Commands;
using static Brasavia.Mobile.App.Common.Service.Localization.AppResources;
using Brasavia.Mobile.App.Common.Controls.Navigation;

namespace Brasavia.Mobile.App.Features.Startup
{
    public class BoardingViewModel : PageBaseViewModel
    {
        public CarouselViewModel<BoardingCardViewModel> Carousel { get; }

        public BoardingViewModel()
        {
            Carousel = new CarouselViewModel<BoardingCardViewModel>();

            // The language code picks the second card's video, so "en" becomes "EN" and loads
            // app__myBrasavia__EN.mp4.
            var lang = Settings.SelectedLanguageCode.ToUpper();

            // Danish uses the Norwegian video
            if (lang == "DK" || lang == "DA")
                lang = "NB";

            var sections = new List<BoardingCardViewModel>
            {
               new BoardingCardViewModel
               {
                   BackgroundVideo = new BackgroundVideoViewModel("ms-appx:///app_search_1.mp4",true),
                   Title = BoardingService_2_Title,
                   Text = BoardingService_2_Description
               },
               new BoardingCardViewModel
               {
                   BackgroundVideo = new BackgroundVideoViewModel($"ms-appx:///app__myBrasavia__{lang}.mp4",true),
                   Title = BoardingService_1_Title,
                   Text = BoardingService_1_Description
               }
            };

            Carousel.AddSectionsAsync(sections);
        }

        protected override void WhenEnter()
        {
            // The handler is attached only while the page is shown; WhenLeave detaches it again.
            Carousel.OnLastNextTappedAction = OnLastNextTapped;

            Dispatcher.RunOnUiThread(() => IsLoaded = true);

            // Cards whose video has no source get their media reloaded, so StopVideo's unloading
            // on leave is undone; only the card the carousel marks selected starts playing.
            foreach (var section in Carousel.Sections)
            {
                if (section.BackgroundVideo.Source == null)
                {
                    section.BackgroundVideo.ReloadMedia();
                }

                if (section.Selected)
                {
                    section.BackgroundVideo.Play();
                }
            }
        }

        protected override void WhenLeave()
        {
            Carousel.OnLastNextTappedAction = null;
            StopVideo();
        }

        public void OnLastNextTapped()
        {
            // Navigation is started on the UI thread because this callback comes from the
            // carousel.
            Dispatcher.RunOnUiThread(async () => await NavigateToLoginAsync().ConfigureAwait(false));
        }

        TapCommand _skip;
        public TapCommand Skip
        {
            get
            {
                // The command is created on first access and cached in _skip.
                return _skip ?? (_skip = new TapCommand(async () => await NavigateToLoginAsync().ConfigureAwait(false), false));
            }
        }

        Task NavigateToLoginAsync()
        {
            // Videos are unloaded before navigating so no card keeps playing on the next page.
            StopVideo();

            return NavigationHelper.NavigateToAsync(NavigationHelper.SignUpUrl, true);
        }

        /// <summary>
        /// Media is unloaded rather than paused, which is why WhenEnter must reload any source that
        /// is null.
        /// </summary>
        void StopVideo()
        {
            foreach (var section in Carousel.Sections)
            {
                section.BackgroundVideo.UnloadMedia();
            }
        }
    }
}
