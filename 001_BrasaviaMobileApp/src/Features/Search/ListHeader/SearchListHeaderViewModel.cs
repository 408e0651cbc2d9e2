/*
 * Combines the store picker and filter picker shown above the search list and passes the page's
 * enter and leave calls on to both. WhenEnter stores the refresh callback and gives the filter
 * picker a wrapper that calls whichever refresh is current. WhenLeave can then turn refresh off by
 * clearing the field, without reaching into the picker. The filter picker is built once with
 * onFilterInit, while the store-changed callback and discover post id are supplied again on each
 * entry.
 */
using Brasavia.Mobile.App.Features.Search.ListHeader.Filter;
using Brasavia.Mobile.App.Features.Search.ListHeader.Popup;
using Brasavia.Mobile.App.Features.Store.Popup;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Helpers;

namespace Brasavia.Mobile.App.Features.Search.ListHeader
{
    public class SearchListHeaderViewModel : ObservableObject
    {
        private WeakAction _refresh;
        public SelectStorePickerViewModel StorePicker { get; }
        public SearchFilterControlViewModel FilterPicker { get; }

        public SearchListHeaderViewModel(WeakAction onFilterInit)
        {
            StorePicker = new SelectStorePickerViewModel();
            FilterPicker = new SearchFilterControlViewModel(onFilterInit);
        }

        public void WhenEnter(bool returning, WeakAction refresh, WeakAction storeChanged, string discoverPostId)
        {
            _refresh = refresh;
            StorePicker.WhenEnter(returning, storeChanged);
            // The wrapper reads _refresh only when it runs, so after WhenLeave sets it to null a
            // filter change does nothing.
            FilterPicker.WhenEnter(returning, new WeakAction(this, () => _refresh?.Execute(), false));
            FilterPicker.DiscoverPostId = discoverPostId;
        }

        public void WhenLeave()
        {
            _refresh = null;
            StorePicker.WhenLeave();
            FilterPicker.WhenLeave();
        }
    }
}
