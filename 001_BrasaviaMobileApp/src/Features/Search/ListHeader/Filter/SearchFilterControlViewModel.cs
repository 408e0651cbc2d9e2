/*
 * Drives the search filter control. It keeps the current SearchFilterContainer as the picker's
 * Value, keeps a pruned copy of the enabled filter values, and opens the filter popup when the
 * control is selected. Reset or UpdateGroupCounts must run first, because selecting does nothing
 * while the pruned list is still null. While the view is active it listens for
 * SearchFilterMessage, and when the popup closes its chosen groups are written back into
 * Value.Groups.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Common.Service.Logging;
using Brasavia.Mobile.App.Features.Search.ListHeader.Filter.Messages;
using Brasavia.Mobile.App.Features.Search.ListHeader.Popup;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms.Internals;

namespace Brasavia.Mobile.App.Features.Search.ListHeader.Filter
{
    public class SearchFilterControlViewModel : BasePopupPickerViewModel<SearchFilterContainer>
    {
        /// <summary>
        /// Holds only groups that have at least one enabled value, each keeping just those values;
        /// stays null until Reset or UpdateGroupCounts runs.
        /// </summary>
        private List<SearchFilterGroup> _selections;
        private WeakAction _onFilterInit;

        public string DiscoverPostId { get; set; }

        public SearchFilterControlViewModel(WeakAction onFilterInit)
        {
            _onFilterInit = onFilterInit;
            Value = new SearchFilterContainer();
        }

        public void Reset(SearchFilterContainer selection)
        {
            // A null selection yields an empty list rather than null, so a later selection still
            // opens the popup.
            _selections = GetSelectedGroups(selection?.Groups ?? new List<SearchFilterGroup>());

            // Value is replaced on the UI thread after _selections has already been updated; a
            // missing Offset falls back to 0 and a missing PageSize to 10.
            Dispatcher.RunOnUiThread(() => Value = new SearchFilterContainer
            {
                Groups = selection?.Groups,
                Query = selection?.Query,
                Offset = selection?.Offset ?? 0,
                PageSize = selection?.PageSize ?? 10
            });
        }

        public void UpdateGroupCounts(List<SearchFilterGroup> groups)
        {
            _selections = GetSelectedGroups(groups);
            // Value.Groups takes the full list, while _selections keeps only its enabled part for
            // the popup.
            Value.Groups = groups;
        }

        public List<SearchFilterGroup> GetSelectedGroups(List<SearchFilterGroup> groups)
        {
            // Example: group A with values x enabled and y disabled, plus group B with nothing
            // enabled, gives one group A holding only x.
            return groups
                .Where(s => s.Values.Any(g => g.IsEnabled))
                .Select(g => new SearchFilterGroup
                {
                    Id = g.Id,
                    Values = g.Values.Where(v => v.IsEnabled)
                })
                .ToList();
        }

        public List<SearchFilterGroup> SelectedGroups => Value.Groups;

        public bool IsInStock => Value.IsInStock;

        protected override void WhenEnterInternal(bool returning)
        {
            // Registering on enter and unregistering on leave means filter messages are handled
            // only while this view is active.
            Messenger.Default.Register<SearchFilterMessage>(this,
                x => WhenValueChangeInternal(x.Value));
        }

        protected override void WhenLeaveInternal()
        {
            Messenger.Default.Unregister<SearchFilterMessage>(this);
        }

        protected override Task WhenSelectedInternalAsync()
        {
            if (_selections == null)
            {
                return Task.CompletedTask;
            }

            var model = new SearchPopupViewModel(new WeakAction<SearchFilterContainer>(OnLeavePopup), DiscoverPostId);
            model.PreSet(_selections, Value);

            var newPopup = new SearchFilterPopup
            {
                BindingContext = model
            };

            // The callback runs before the analytics event and before the popup is pushed.
            _onFilterInit?.Execute();

            ViewModelLocator.Analytics.TrackEvent(
                new AnalyticsEvent(AnalyticsEventName.SelectContent)
                {
                    { AnalyticsParameter.ItemId, "filter" },
                    { AnalyticsParameter.ContentType, "find" }
                }
            );

            return App.AppShell.PopUp.PushAsync(newPopup);
        }

        private void OnLeavePopup(SearchFilterContainer container)
        {
            // Only Groups is copied back, so the Query, Offset and PageSize already in Value are
            // kept.
            Value.Groups = container.Groups;
        }
    }
}
