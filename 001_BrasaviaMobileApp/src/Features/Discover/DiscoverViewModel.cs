/*
 * Loads discover posts for the selected market and language into Posts and handles taps on them.
 * Entering the page runs the inherited Refresh command only while IsLoaded is false. RefreshAsync
 * fetches the posts, may resume off the UI thread, and replaces the list contents on the UI
 * thread. A tap opens the item's read-more URL in the system browser if it has one, otherwise
 * navigates to a product list for the item's id and type, then records a select-content analytics
 * event.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Discover;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Common.Service.Logging;
using Flurl.Http;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Discover
{
    public class DiscoverViewModel : PageBaseViewModel
    {
        #region Fields

        private readonly IDiscoverService _discoverService;

        /// <summary>
        /// Created lazily on the first read of SelectListItem and reused on every later read.
        /// </summary>
        private TapCommand<DiscoverItemViewModel> _selectListItem;

        #endregion

        #region Ctor

        public DiscoverViewModel(IDiscoverService discoverService)
        {
            _discoverService = discoverService;
            Posts = new ObservableRangeCollection<DiscoverItemViewModel>();

            Title = AppResources.AppShell_Discover;
        }

        #endregion

        #region Properties

        public ObservableRangeCollection<DiscoverItemViewModel> Posts { get; }

        public TapCommand<DiscoverItemViewModel> SelectListItem =>
            _selectListItem ?? (
                _selectListItem = new TapCommand<DiscoverItemViewModel>(async viewModel =>
                {
                    // A null item does nothing: no navigation and no analytics event.
                    if (viewModel is null)
                    {
                        return;
                    }

                    // Read before branching because the navigation and the analytics event both
                    // use the id.
                    var itemId = viewModel.Model.Id;
                    var postType = viewModel.Model.Type;

                    // A blank or whitespace-only URL sends the tap to the in-app product list
                    // instead of the browser.
                    if (!string.IsNullOrWhiteSpace(viewModel.ReadMoreUrl))
                    {
                        try
                        {
                            await Browser.OpenAsync(
                                viewModel.ReadMoreUrl,
                                new BrowserLaunchOptions
                                {
                                    LaunchMode = BrowserLaunchMode.SystemPreferred
                                });
                        }
                        catch (Exception ex)
                        {
                            // The early return means a failed browser launch sends no analytics
                            // event.
                            Logger.TrackError(ex, false);
                            return;
                        }
                    }
                    else
                    {
                        await NavigationHelper.NavigateToDiscoverProductListsAsync(itemId, postType)
                            .ConfigureAwait(false);
                    }

                    // Reached after the browser opens or after navigation completes.
                    Analytics.TrackEvent(
                        new AnalyticsEvent(AnalyticsEventName.SelectContent)
                        {
                            { AnalyticsParameter.ItemId, itemId },
                            { AnalyticsParameter.ContentType, "discover" }
                        });
                }, false));

        #endregion

        #region PageBaseViewModel

        protected override void WhenEnter()
        {
            if (!IsLoaded)
            {
                Refresh.Execute(null);
            }
        }

        protected override void LanguageChanged()
        {
            // Re-read from the resources so the title follows the newly selected language.
            Title = AppResources.AppShell_Discover;
            base.LanguageChanged();
        }

        protected override void WhenLeave()
        {
        }

        protected override async Task RefreshAsync(object parameter)
        {
            try
            {
                var discoverPosts = await _discoverService.GetDiscoverPostsAsync(
                        Settings.SelectedMarket,
                        Settings.SelectedLanguageCode,
                        System.Threading.CancellationToken.None)
                    .ConfigureAwait(false);

                // Select is lazy, so the item view models are built when ClearAndAdd enumerates
                // them on the UI thread.
                var viewModels = discoverPosts.Select(x => new DiscoverItemViewModel(x));

                // ConfigureAwait(false) above may leave this code off the UI thread, so the bound
                // collection is replaced through the dispatcher.
                Dispatcher.RunOnUiThread(() => { Posts.ClearAndAdd(viewModels); });

                // Written only after a successful fetch. A FlurlHttpException skips it and leaves
                // Posts as it was.
                Settings.CampaignsLastUpdated = DateTime.Now;
            }
            catch (FlurlHttpException)
            {
                ShowWebServiceExceptionMessage();
            }
        }

        #endregion PageBaseViewModel
    }
}
