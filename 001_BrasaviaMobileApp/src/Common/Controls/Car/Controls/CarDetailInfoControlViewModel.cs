/*
 * Turns a car's named properties into rows of two header/value cells for display. RefreshUI builds
 * the rows on the UI thread by passing each property through Add, which fills a row's second
 * column before starting a new row. Depending on ShowAllItems, the rows go either into Items alone
 * or are split between TopThreeItems (the first three rows) and RestOfItems (the others).
 * Collections that are not chosen keep their previous contents. IsLoaded is set once the chosen
 * collections are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brasavia.Mobile.App.Common.Controls.Car.Controls
{
    /// <summary>
    /// One display row; Column2 stays null when the row holds the last property of an odd count.
    /// </summary>
    public class TwoCarDetailInfoItemViewModel : ListItemModel
    {
        public CarDetailInfoItemViewModel Column1 { get; set; }
        public CarDetailInfoItemViewModel Column2 { get; set; }
    }

    public class CarDetailInfoItemViewModel
    {
        public string Header { get; }
        public string Text { get; }

        public CarDetailInfoItemViewModel(string header, string text)
        {
            Header = header;
            Text = text;
        }
    }

    public class CarDetailInfoControlViewModel : MinimalBaseViewModel
    {
        public ObservableRangeCollection<TwoCarDetailInfoItemViewModel> Items { get; }
        public ObservableRangeCollection<TwoCarDetailInfoItemViewModel> TopThreeItems { get; }
        public ObservableRangeCollection<TwoCarDetailInfoItemViewModel> RestOfItems { get; }
        /// <summary>
        /// Read at each RefreshUI call, so it must be set beforehand to choose which collections
        /// get filled.
        /// </summary>
        public bool ShowAllItems { get; set; }

        public CarDetailInfoControlViewModel()
        {
            Items = new ObservableRangeCollection<TwoCarDetailInfoItemViewModel>();
            TopThreeItems = new ObservableRangeCollection<TwoCarDetailInfoItemViewModel>();
            RestOfItems = new ObservableRangeCollection<TwoCarDetailInfoItemViewModel>();
        }

        public void RefreshUI(Features.Car.Find.ExtendedCarInfoModel model)
        {
            Dispatcher.RunOnUiThread(() =>
            {
                // Rows are built in a local list first so each target collection is replaced in a
                // single ClearAndAdd.
                var items = new List<TwoCarDetailInfoItemViewModel>();

                foreach (var property in model.Properties)
                {
                    Add(property.Value, property.Name, items);
                }

                if (ShowAllItems)
                {
                    Items.ClearAndAdd(items);
                }
                else
                {
                    TopThreeItems.ClearAndAdd(GetTopThreeItems(items));
                    RestOfItems.ClearAndAdd(GetRestOfItems(items));
                }

                IsLoaded = true;
            });
        }

        /// <summary>
        /// Null or empty values are skipped, so they neither take a cell nor leave a gap. Example:
        /// properties A, B and C give rows [A|B] and [C|null]; if B is empty, the only row is
        /// [A|C].
        /// </summary>
        private void Add(string value, string header, IList<TwoCarDetailInfoItemViewModel> list)
        {
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            
            // Only the header is uppercased; the value is shown as given.
            var item = new CarDetailInfoItemViewModel(header.ToUpper(), value);
            var lastItem = list.LastOrDefault();
            if(lastItem == null || lastItem.Column2 != null)
            {
                list.Add(new TwoCarDetailInfoItemViewModel()
                {
                    Column1 = item
                });
                
                return;
            }
            
            lastItem.Column2 = item;
        }

        private List<TwoCarDetailInfoItemViewModel> GetTopThreeItems(List<TwoCarDetailInfoItemViewModel> items)
        {
            if (items == null || !items.Any())
            {
                return new List<TwoCarDetailInfoItemViewModel>();
            }

            var result = new List<TwoCarDetailInfoItemViewModel>();

            result.AddRange(items.Where(item =>
            {
                var indexOf = items.IndexOf(item);
                // Positions 0, 1 and 2 are kept, so at most three rows, which is up to six
                // properties.
                return indexOf <= 2;
            }));
            return result;
        }

        private List<TwoCarDetailInfoItemViewModel> GetRestOfItems(List<TwoCarDetailInfoItemViewModel> items)
        {
            if (items == null || !items.Any())
            {
                return new List<TwoCarDetailInfoItemViewModel>();
            }

            var result = new List<TwoCarDetailInfoItemViewModel>();

            result.AddRange(items.Where(item =>
            {
                var indexOf = items.IndexOf(item);
                // Keeps positions from 3 onward, the exact complement of GetTopThreeItems.
                return indexOf > 2;
            }));
            return result;
        }
    }
}
