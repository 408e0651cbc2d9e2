/*
 * Groups a store picker and a filter picker for the product list header. It starts and stops both
 * pickers together. Filter changes reach the caller's refresh action through this header, and
 * store changes go straight to the store picker.
 */
using Brasavia.Mobile.App.Business.Common.Service.Product;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Popup;
using Brasavia.Mobile.App.Features.Find.Filter;
using Brasavia.Mobile.App.Features.Store.Popup;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Helpers;

namespace Brasavia.Mobile.App.Features.Find.ListHeader
{
    public class ProductListHeaderViewModel : ObservableObject
    {
        private WeakAction _refresh;
        public SelectStorePickerViewModel StorePicker { get; }

        public FilterControlViewModel FilterPicker { get; }

        public ProductListHeaderViewModel(WeakAction onFiltering, WeakAction onFilteringCancelled)
        {
            StorePicker = new SelectStorePickerViewModel();
            FilterPicker = new FilterControlViewModel(onFiltering, onFilteringCancelled);
        }

        /// <summary>
        /// The refresh action is kept so that WhenProductFilterChanged can run it; the filter
        /// picker gets a weak action pointing back at this header instead.
        /// </summary>
        public void WhenEnter(bool returning, WeakAction refresh, WeakAction storeChanged)
        {
            _refresh = refresh;
            StorePicker.WhenEnter(returning, storeChanged);
            FilterPicker.WhenEnter(returning, new WeakAction(this, WhenProductFilterChanged));
        }

        public void WhenLeave()
        {
            // Once this is cleared, any later filter change callback finds null and does nothing.
            _refresh = null;
            StorePicker.WhenLeave();
            FilterPicker.WhenLeave();
        }

        private void WhenProductFilterChanged()
        {
            _refresh?.Execute();
        }
    }
}
