/*
 * Backs the refine popup: it shows filter groups as selectable items next to a sort section and
 * tracks the user's changes. PreSet must run first. It stores the incoming filter, and the later
 * rebuilds and the final comparison work from that stored filter. Each selection or sort change
 * starts a debounced search, and its returned filter groups replace the displayed ones while the
 * selections are kept. On leaving, the selections are compared with the stored filter, and only if
 * they differ is the new filter passed to the leave callback and broadcast as a message.
 */
using Brasavia.Mobile.App.Business.Common.Service;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Find.SortBy;
using Brasavia.Mobile.App.Features.Product.Helper;
using Brasavia.Mobile.App.Features.Search.ListHeader.Filter;
using Brasavia.Mobile.App.Features.Search.ListHeader.Filter.Messages;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Features.Search.ListHeader.Popup
{
    public class SearchPopupViewModel : PopUpPageBaseViewModel
    {
        /// <summary>
        /// Belongs to the pending debounced search; each change cancels it and creates a new one.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private readonly WeakAction<SearchFilterContainer> _onLeave;
        private readonly bool _isSingleSelectionPerGroup;
        private RelayCommand<SearchFilterItemViewModel> _select;
        private readonly string _discoverPostId;
        /// <summary>
        /// The filter given to PreSet, or a new one if that was null. It is the basis for every
        /// rebuilt filter and is set to null in WhenLeave.
        /// </summary>
        private SearchFilterContainer _oldValue;

        public SortByPopupViewModel SortBy { get; }


        public RelayCommand<SearchFilterItemViewModel> Select
        {
            get
            {
                // Created once on first access and then reused.
                return _select ?? (_select = new RelayCommand<SearchFilterItemViewModel>(selectItem =>
                {
                    // Finds the displayed group by the item's Parent id. If no group matches,
                    // nothing is toggled and no search starts.
                    var group = Items.FirstOrDefault(x => x.Id == selectItem.Parent);

                    if (group == null)
                    {
                        return;
                    }

                    if (_isSingleSelectionPerGroup)
                    {
                        // In single-selection mode, the other selected item in the same group is
                        // deselected before the clicked one is toggled.
                        var removeItem = group.FirstOrDefault(x => x.Id != selectItem.Id && x.Selected);
                        if (removeItem != null)
                        {
                            removeItem.Selected = false;

                            if (removeItem.Id == selectItem.Id)
                            {
                                return;
                            }
                        }
                    }

                    // Toggling lets a second tap on a selected item deselect it, and each toggle
                    // schedules a refreshed search.
                    selectItem.Selected = !selectItem.Selected;
                    OnChange();
                }));
            }
        }

        public ObservableRangeCollection<SearchFilterItemGroup> Items { get; }

        public SearchPopupViewModel(WeakAction<SearchFilterContainer> onLeave, string discoverPostId)
        {
            Title = AppResources.FilterProductsPopup_Refine;
            _onLeave = onLeave;
            Items = new ObservableRangeCollection<SearchFilterItemGroup>();
            SortBy = new SortByPopupViewModel();
            _discoverPostId = discoverPostId;
        }

        public void PreSet(List<SearchFilterGroup> selections, SearchFilterContainer value)
        {
            // A null value still leaves an empty container to work from, but then the sort and
            // groups are not preset.
            _oldValue = value ?? new SearchFilterContainer();

            if (value == null)
            {
                return;
            }

            SortBy.PreSet(value.SortKey, value.IsInStock);
            // Builds the displayed groups from the incoming groups and marks as selected the
            // values that appear in selections.
            AddGroups(value.Groups, selections);
        }

        protected override void WhenEnter()
        {
            if (!IsLoaded)
            {
                Refresh.Execute(null);
            }

            // Passes OnChange to the sort section so that sort changes trigger the same debounced
            // search as filter selections.
            SortBy.WhenEnter(new WeakAction(OnChange));
        }

        private void OnChange()
        {
            // Debounce: a change made within 400 ms of the last one cancels that delay, so a burst
            // of taps runs only one search.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;
            Task.Delay(400, token).ContinueWith(async t =>
            {
                // Starts from the stored filter's query, paging and sort, and replaces its groups
                // with the current selections.
                var outFilter = new SearchFilterContainer()
                {
                    Query = _oldValue.Query,
                    Offset = _oldValue.Offset,
                    PageSize = _oldValue.PageSize,
                    IsInStock = _oldValue.IsInStock,
                    SortKey = _oldValue.SortKey,
                    Groups = new List<SearchFilterGroup>()
                };

                foreach (var group in Items)
                {
                    // Only groups with at least one selected value are sent. Each value is sent by
                    // id with IsEnabled set to true.
                    var values = group.Where(x => x.Selected).ToList();
                    if (values?.Any() == true)
                    {
                        outFilter.Groups.Add(new SearchFilterGroup()
                        {
                            Id = group.Id,
                            Values = values.Select(i => new SearchFilterValue()
                            {
                                Id = i.Id,
                                IsEnabled = true
                            }).ToList()
                        });
                    }
                }

                // The sort section's choice overrides the stored sort key and in-stock flag only
                // when it reports a change.
                if (SortBy.Changed)
                {
                    var selectedSort = SortBy.Items.FirstOrDefault(x => x.Selected);
                    var sortKey = selectedSort?.Id;
                    outFilter.SortKey = sortKey;
                    outFilter.IsInStock = SortBy.InStock;
                }

                // The same token goes to the search, so a newer change can cancel a request that
                // is still running.
                var result = await ProductHelper.GetSearchResultAsync(new SearchFilter()
                {
                    StoreId = Settings.SelectedStoreId,
                    LanguageCode = Settings.SelectedLanguageCode,
                    Query = outFilter.Query,
                    From = outFilter.Offset,
                    Take = outFilter.PageSize,
                    FilterGroups = outFilter.Groups,
                    IsInStock = outFilter.IsInStock,
                    SortBy = outFilter.SortBy,
                    SortDir = outFilter.SortDirection
                }, _discoverPostId, token).ConfigureAwait(false);
                // Rebuilds the groups from the search result, so the available values follow the
                // current filter while the choices just made stay selected.
                AddGroups(result.FilterGroups?.ToList(), outFilter.Groups);
            }, token).ConfigureAwait(false);
        }

        private void AddGroups(List<SearchFilterGroup> groupsFromFilter, IEnumerable<SearchFilterGroup> selections)
        {
            // The group with id "Others" is removed from the passed list itself unless
            // ShowOtherFilter allows it for this post id.
            var showOtherFilter = ProductHelper.ShowOtherFilter(_discoverPostId);

            if (!showOtherFilter)
            {
                groupsFromFilter.RemoveAll(x => x.Id == "Others");
            }

            var groups = groupsFromFilter.Select(g =>
            {
                // Matches groups by id, then marks each value whose id appears in that selection
                // group. For example, a selection group "Color" holding "red" marks the "red" item
                // of the "Color" group.
                var selectedGroup = selections.FirstOrDefault(s => s.Id == g.Id);
                var cols = new SearchFilterItemGroup()
                {
                    Id = g.Id
                };
               
                var filterItems = g.Values.Select(x => new SearchFilterItemViewModel(g.Id, x)
                {
                    Selected = selectedGroup != null && selectedGroup.Values.Any(z => z.Id == x.Id)
                });
                cols.ClearAndAdd(filterItems);
                return cols;
            }).ToList();

            // The groups are built on the calling thread, which can be a background continuation.
            // Only the swap into the bound collection runs on the UI thread.
            Dispatcher.RunOnUiThread(() =>
            {
                Items.ClearAndAdd(groups);
            });
        }

        protected override void WhenLeave()
        {
            var outFilter = new SearchFilterContainer()
            {
                Query = _oldValue.Query,
                Offset = _oldValue.Offset,
                PageSize = _oldValue.PageSize,
                IsInStock = _oldValue.IsInStock,
                SortKey = _oldValue.SortKey,
                Groups = new List<SearchFilterGroup>()
            };
            var changed = false;
            foreach (var selection in Items)
            {
                // Compares, per displayed group, the selected ids with the stored group's ids.
                // Both are sorted and comma-joined, so "b,a" against "a,b" counts as unchanged.
                // Once one group differs, later groups are still collected but no longer compared.
                var values = selection.Where(x => x.Selected).ToList();
                var valuesFromFilter = _oldValue.Groups.Where(x => x.Id == selection.Id).SelectMany(x => x.Values ?? Enumerable.Empty<SearchFilterValue>()).ToList();

                if (!changed)
                {
                    var l = string.Join(",", values.OrderBy(v => v.Id).Select(v => v.Id));
                    var r = string.Join(",", valuesFromFilter.OrderBy(v => v.Id).Select(v => v.Id));
                    changed = l != r;
                }


                if (values?.Any() == true)
                {
                    outFilter.Groups.Add(new SearchFilterGroup()
                    {
                        Id = selection.Id,
                        Values = values.Select(v => v.Model).ToList()
                    });
                }
            }

            if (SortBy.Changed)
            {
                var selectedSort = SortBy.Items.FirstOrDefault(x => x.Selected);
                var sortKey = selectedSort?.Id;
                outFilter.SortKey = sortKey;
                outFilter.IsInStock = SortBy.InStock;
                // Any sort change counts as a change, even if the filter groups are the same.
                changed = true;
            }

            // Cleared before the early return, so PreSet has to run again before the popup is
            // reused.
            _oldValue = null;

            if (!changed)
            {
                return;
            }

            // The callback runs before the message is sent, and neither happens when nothing
            // changed.
            _onLeave?.Execute(outFilter);

            Messenger.Default.Send(new SearchFilterMessage(this, outFilter));
        }
    }
}
