/*
 * Holds the state of a sort popup: five sort options in a fixed order plus an in-stock flag.
 * PreSet loads the current choice and resets Changed. WhenEnter stores a callback. Select and
 * InStock both set Changed, but only an InStock change runs the callback.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavia.Mobile.App.Common;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;

namespace Brasavia.Mobile.App.Features.Find.SortBy
{
    public class SortByPopupViewModel : MinimalBaseViewModel
    {
        private WeakAction _onChange;
        private bool _inStock;
        private RelayCommand<SortByItemViewModel> _select;

        public bool Changed { get; private set; }

        public ObservableRangeCollection<SortByItemViewModel> Items { get; set; }

        public SortByPopupViewModel()
        {
            var items = new List<string>
            {
                "SORT_RECOMMENDED",
                "SORT_PRICE_ASC",
                "SORT_PRICE_DESC",
                "SORT_LOCATION",
                "SORT_NAME_ASC"
            }.Select(x => new SortByItemViewModel(x));
            Items = new ObservableRangeCollection<SortByItemViewModel>(items);
        }

        public void WhenEnter(WeakAction onChange)
        {
            _onChange = onChange;
        }

        public bool InStock
        {
            get => _inStock;
            set
            {
                // Returning early on an equal value keeps Changed false and skips the callback
                // when a bound control reassigns the same value.
                if (_inStock == value)
                {
                    return;
                }

                Set(ref _inStock, value);
                Changed = true;
                _onChange?.Execute();
            }
        }

        public void PreSet(string selected, bool inStock)
        {
            Changed = false;
            // Writes the field directly, bypassing the setter, so loading the initial state
            // neither sets Changed nor runs the callback.
            _inStock = inStock;
            if (selected == null)
            {
                return;
            }

            var item = Items.FirstOrDefault(x => x.Id == selected);
            if (item != null)
            {
                item.Selected = true;
            }
        }

        public RelayCommand<SortByItemViewModel> Select => _select ?? (_select =
            new RelayCommand<SortByItemViewModel>(selectedStore =>
            {
                // Deselects the first item currently marked selected before marking the tapped
                // one. If at most one item was selected beforehand, a single choice remains.
                var current = Items.FirstOrDefault(x => x.Selected);
                if (current != null)
                {
                    current.Selected = false;
                }

                selectedStore.Selected = true;
                Changed = true;
            }));
    }
}
