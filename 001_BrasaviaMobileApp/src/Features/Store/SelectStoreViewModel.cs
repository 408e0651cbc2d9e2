/*
 * Backs the store selection page: it creates a background video view model, reloads its media on
 * entering the page and unloads it on leaving. Its commands send the user to the store list with
 * the flag true or false, or skip the step entirely.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Video;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Features.Store
{
    public class SelectStoreViewModel : PageBaseViewModel
    {
        public SelectStoreViewModel()
        {
            BackgroundVideo = new BackgroundVideoViewModel("ms-appx:///BrasaviaStoreVideo.mp4", true);
        }

        protected override void WhenEnter()
        {
            // Media is reloaded only when the video has no source, so an entry that finds a source
            // already set does not reload it.
            if (BackgroundVideo.Source == null)
            {
                BackgroundVideo.ReloadMedia();
            }
        }

        protected override void WhenLeave() => BackgroundVideo.UnloadMedia();

        #region Data

        public BackgroundVideoViewModel BackgroundVideo { get; }

        private TapCommand _useLocation;

        /// <summary>
        /// Each command is built on first access and cached in its field. Both location commands
        /// share NavigateToStoreListAsync and differ only in the flag they pass.
        /// </summary>
        public TapCommand UseLocation => _useLocation ?? (_useLocation = new TapCommand(
                async () => await NavigateToStoreListAsync(true).ConfigureAwait(false)));

        private TapCommand _chooseLocation;

        public TapCommand ChooseLocation => _chooseLocation ?? (_chooseLocation = new TapCommand(
                async () => await NavigateToStoreListAsync(false).ConfigureAwait(false)));

        public string SkipText => AppResources.HeaderControl_Skip;

        private Task NavigateToStoreListAsync(bool useLocation) => NavigationHelper.NavigateToStoreListAsync(useLocation);

        private TapCommand _skip;

        public TapCommand Skip => _skip ?? (_skip = new TapCommand(async () =>
        {
            // During boarding, Skip moves to the boarding URL. Otherwise it pops the current shell
            // item's navigation stack, returning to the previous page.
            if (App.AppShell.InBoarding)
            {
                await NavigationHelper.NavigateToAsync(NavigationHelper.BoardingUrl, true).ConfigureAwait(false);
            }
            else
            {
                await App.AppShell.CurrentItem.Navigation.PopAsync().ConfigureAwait(false);
            }
        }));

        #endregion
    }
}
