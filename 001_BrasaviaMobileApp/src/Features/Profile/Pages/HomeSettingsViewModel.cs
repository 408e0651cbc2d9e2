/*
 * Lets the user choose which tiles appear on the home page by splitting every tile key from the
 * app area service into an included group and an excluded group. On Android one flat list holds
 * both groups, with header entries between them, and the IncludeItem and ExcludeItem commands flip
 * a tile's selection and rebuild that list. On other platforms two grouped lists are kept, the
 * first for included tiles and the last for excluded ones, and tiles move between them through
 * index callbacks from the orderable collection. RefreshAsync loads the saved selection when the
 * page is first entered, and WhenLeave writes the included keys back in their current order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Startup.AppAreas;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Service.Localization;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;

namespace Brasavia.Mobile.App.Features.Profile.Pages
{
    public class HomeSettingsViewModel : PageBaseViewModel
    {
        private readonly IAppAreaService _appAreaService;
        private RelayCommand<FakeGroupedListItem> _includeItem;
        private RelayCommand<FakeGroupedListItem> _excludeItem;

        /// <summary>
        /// Created only when not on Android, so it is null on Android.
        /// </summary>
        public OrderableObservableRangeCollection<GroupedAppAreaList> Items { get; }
        /// <summary>
        /// Created only on Android; header entries have no Tile and mark where each group starts.
        /// </summary>
        public ObservableRangeCollection<FakeGroupedListItem> AndroidItems { get; }


        public HomeSettingsViewModel(IAppAreaService appAreaService)
        {
            _appAreaService = appAreaService;
            // WeakAction holds its target weakly, so the collection that keeps these callbacks
            // does not by itself keep this view model alive.
            var removedFromIncluded = new WeakAction<int>(this, RemovedFromIncluded);
            var addedFromExcluded = new WeakAction<int>(this, AddedFromExcluded);

            if (Device.RuntimePlatform == Device.Android)
            {
                AndroidItems = new ObservableRangeCollection<FakeGroupedListItem>();
            }
            else
            {
                Items = new OrderableObservableRangeCollection<GroupedAppAreaList>(addedFromExcluded, removedFromIncluded);
            }

            Title = AppResources.ProfileView_StartPageSettings_PageHeader;
        }

        public RelayCommand<FakeGroupedListItem> IncludeItem => _includeItem ?? (_includeItem = new RelayCommand<FakeGroupedListItem>(item =>
        {
            // Header entries have no Tile, and a tile that is already included is skipped, so
            // repeated taps change nothing.
            if (item.Tile == null || item.Tile.Selected) return;
            item.Tile.Selected = true;

            // The list is rebuilt from its current order, so a tile keeps its relative place. For
            // example, with A and C included and B and D excluded, including D gives: Included
            // header, A, C, D, then Excluded header, B. Old headers drop out here because they
            // have no Tile.
            var included = AndroidItems
                                .Where(x => x.Tile != null && x.Tile.Selected)
                                .ToList();
            // A group's header is added only when that group has tiles, so an empty group shows no
            // header.
            if (included.Any()) included.Insert(0, new FakeGroupedListItem { Header = AppResources.ProfileView_StartPageSettings_Included });

            var excluded = AndroidItems
                                .Where(x => x.Tile != null && !x.Tile.Selected)
                                .ToList();
            if (excluded.Any()) excluded.Insert(0, new FakeGroupedListItem { Header = AppResources.ProfileView_StartPageSettings_Excluded });

            // The bound collection is replaced on the UI thread.
            Dispatcher.RunOnUiThread(() =>
            {
                AndroidItems.ClearAndAdd(included.Concat(excluded));
            });
        }));

        public RelayCommand<FakeGroupedListItem> ExcludeItem => _excludeItem ?? (_excludeItem = new RelayCommand<FakeGroupedListItem>(item =>
        {
            // Mirror of IncludeItem: headers and tiles that are already excluded are ignored.
            if (item.Tile == null || !item.Tile.Selected) return;
            item.Tile.Selected = false;

            var included = AndroidItems
                                .Where(x => x.Tile != null && x.Tile.Selected)
                                .ToList();
            if (included.Any()) included.Insert(0, new FakeGroupedListItem { Header = AppResources.ProfileView_StartPageSettings_Included });

            var excluded = AndroidItems
                                .Where(x => x.Tile != null && !x.Tile.Selected)
                                .ToList();
            if (excluded.Any()) excluded.Insert(0, new FakeGroupedListItem { Header = AppResources.ProfileView_StartPageSettings_Excluded });

            Dispatcher.RunOnUiThread(() =>
            {
                AndroidItems.ClearAndAdd(included.Concat(excluded));
            });
        }));

        protected override void WhenEnter()
        {
            // The list loads only once, so entering the page again keeps the user's current
            // arrangement.
            if (IsLoaded == false)
            {
                Refresh.Execute(null);
            }
        }

        private void AddedFromExcluded(int index)
        {
            // Items must already hold the two groups from RefreshAsync; First throws if it is
            // empty. The index is a position in the excluded group.
            var included = Items.First();
            var excluded = Items.Last();
            var tileViewModel = excluded[index];

            excluded.Remove(tileViewModel);
            included.Add(tileViewModel);

            // Keeps HasItems in step with whether the excluded group still has tiles.
            excluded.HasItems = excluded.Any();
        }

        private void RemovedFromIncluded(int index)
        {
            var included = Items.First();
            var excluded = Items.Last();
            // Here the index is a position in the included group.
            var tileViewModel = included[index];

            included.Remove(tileViewModel);
            excluded.Add(tileViewModel);
            excluded.HasItems = excluded.Any();
        }

        protected override void WhenLeave()
        {
            // Nothing is saved before the first load, so an empty list never overwrites the stored
            // keys.
            if (IsLoaded)
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    var keyList = AndroidItems
                                  .Where(x => x.Tile != null && x.Tile.Selected)
                                  .Select(x => x.Tile.TileType)
                                  .ToList();

                    // The save runs in the background and WhenLeave returns without waiting for
                    // it.
                    Task.Run(async () =>
                    {
                        await _appAreaService.SetSelectedTileKeysAsync(keyList).ConfigureAwait(false);
                    });
                }
                else
                {
                    // Saves the tile keys of the included group in their current order.
                    var keyList = Items.First()
                                             .Select(x => x.TileType)
                                             .ToList();

                    Task.Run(async () =>
                    {
                        await _appAreaService.SetSelectedTileKeysAsync(keyList).ConfigureAwait(false);
                    });
                }
            }
        }

        protected override async Task RefreshAsync(object parameter)
        {
            // Included tiles follow the saved key order, and excluded ones follow AllTileKeys. For
            // example, with all keys A, B, C, D and saved keys C, A, the groups are C, A and B, D.
            var results = await _appAreaService.GetSelectedTileKeysAsync().ConfigureAwait(false);

            if (Device.RuntimePlatform == Device.Android)
            {
                var included = results.Select(selectedTile => new FakeGroupedListItem { Tile = new HomeSettingsTileViewModel(selectedTile, true) }).ToList();
                if (included.Any()) included.Insert(0, new FakeGroupedListItem { Header = AppResources.ProfileView_StartPageSettings_Included });

                var notSelectedTiles = _appAreaService.AllTileKeys.Except(results).ToList();
                var excluded = notSelectedTiles.Select(notSelectedTile => new FakeGroupedListItem { Tile = new HomeSettingsTileViewModel(notSelectedTile, false) }).ToList();
                if (excluded.Any()) excluded.Insert(0, new FakeGroupedListItem { Header = AppResources.ProfileView_StartPageSettings_Excluded });

                Dispatcher.RunOnUiThread(() =>
                {
                    AndroidItems.ClearAndAdd(included.Concat(excluded));
                });
            }
            else
            {
                var included = new GroupedAppAreaList { Included = true };
                included.AddRange(results.Select(selectedTile => new HomeSettingsTileViewModel(selectedTile, true)).ToList());

                var notSelectedTiles = _appAreaService.AllTileKeys.Except(results).ToList();
                var excluded = new GroupedAppAreaList { Included = false };
                excluded.AddRange(notSelectedTiles.Select(notSelectedTile => new HomeSettingsTileViewModel(notSelectedTile, false)).ToList());
                excluded.HasItems = excluded.Any();

                Dispatcher.RunOnUiThread(() =>
                {
                    // Items is appended to, not cleared, so the first and last groups are the
                    // included and excluded ones only if Items was empty before this call.
                    Items.Add(included);
                    Items.Add(excluded);
                });
            }

        }
    }
}
