/*
 * Shows the user's recent searches, which are stored under one key in the user account cache.
 * RefreshAsync reads that stored list, reverses its order and replaces Items on the UI thread.
 * Search re-runs a chosen entry: text entries are sent as a message, and car entries are looked up
 * again before navigating. Clear empties the cached list and then refreshes, so the view ends up
 * with its empty state.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Search.Message;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Brasavia.Mobile.App.Features.Car;
using Brasavia.Mobile.App.Features.Search.Model;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Features.Search
{
    public class RecentSearchesViewModel : BaseViewModel
    {
        private readonly IUserAccountCache _userAccountCache;
        /// <summary>
        /// Backing field for HasRecentSearches; the view can use it to switch between the list and
        /// an empty state.
        /// </summary>
        private bool _hasRecentSearches;
        /// <summary>
        /// Both commands are created on first access and reused after that.
        /// </summary>
        private RelayCommand<RecentSearchViewModel> _search;
        private TapCommand _clear;

        public RecentSearchesViewModel(IUserAccountCache userAccountCache)
        {
            _userAccountCache = userAccountCache;
            Items = new ObservableRangeCollection<RecentSearchViewModel>();
        }

        public ObservableRangeCollection<RecentSearchViewModel> Items { get; }

        public bool HasRecentSearches
        {
            get => _hasRecentSearches;
            set => Set(ref _hasRecentSearches, value);
        }

        /// <summary>
        /// Only writes to the cache; Items does not change until the next refresh.
        /// </summary>
        public Task AddSearchToRecentSearchAsync(string searchString)
        {
            return RecentSearchHelper.AddSearchToRecentSearchAsync(_userAccountCache, searchString, RecentSearchType.Search);
        }

        public RelayCommand<RecentSearchViewModel> Search =>
            _search ?? (_search = new RelayCommand<RecentSearchViewModel>(async (model) =>
            {
                // A null parameter does nothing.
                if (model == null)
                {
                    return;
                }

                // Search for the text again to get the updated results.
                if (model.Type == RecentSearchType.Search)
                {
                    // Passes this view model as the sender alongside the stored text.
                    Messenger.Default.Send(new ForceSearchTextMessage(model.Text, this));
                }

                // Look for the registration number again to get the updated registration info.
                if (model.Type == RecentSearchType.Car)
                {
                    // The stored text is used as the registration to look up, with the market and
                    // language taken from current settings.
                    var carInfo = await CarHelper.GetCarAsync(model.Text, Settings.SelectedMarket, Settings.SelectedLanguageCode)
                        .ConfigureAwait(false);

                    if (carInfo != null)
                    {
                        // Navigation is moved onto the UI thread because ConfigureAwait(false)
                        // lets the code continue on another thread.
                        Dispatcher.RunOnUiThread(async () =>
                        {
                            await NavigationHelper.NavigateToLorderenFindPageAsync(carInfo).ConfigureAwait(false);
                        });
                    }
                }
            }));

        public TapCommand Clear => _clear ?? (_clear = new TapCommand(async () =>
            {
                await _userAccountCache.ClearAsync(RecentSearchesCacheItem.CacheKey).ConfigureAwait(false);
                // Refreshing after the clear takes the empty branch, which sets HasRecentSearches
                // to false.
                await InternalRefreshAsync(null).ConfigureAwait(false);
            }));

        protected override async Task RefreshAsync(object parameter)
        {
            // RecentSearchesCacheItem.Create is passed as the factory for this key.
            var list = await _userAccountCache
                            .GetAsync(RecentSearchesCacheItem.CacheKey, RecentSearchesCacheItem.Create)
                            .ConfigureAwait(false);

            // There are no recent searches.
            if (list.RecentSearches == null || !list.RecentSearches.Any())
            {
                Dispatcher.RunOnUiThread(() =>
                {
                    HasRecentSearches = false;
                    Items.Clear();
                });
                return;
            }

            // Reversed so the last stored entry appears first.
            var viewModels = list.RecentSearches.Select(x => new RecentSearchViewModel(x)).Reverse().ToList();

            // We don't need to update the list if there are already recent searches and
            // they haven't changed.
            if (Items != null && Items.Any() && !viewModels.Where(x => !Items.Any(y => y.Text == x.Text && y.Type == x.Type)).Any())
            {
                return;
            }

            Dispatcher.RunOnUiThread(() =>
            {
                HasRecentSearches = true;
                // Replaces the whole contents of Items rather than merging.
                Items.ClearAndAdd(viewModels);
            });
        }
    }
}
