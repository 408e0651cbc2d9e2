/*
 * Observable range collection that stripes list rows. Before each bulk replacement, every item's
 * BackgroundColor is set by position: even indexes get the first color and odd indexes the second.
 * For example, three items become even, odd, even.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common
{
    public class PyjamasObservableRangeCollection<T> : ObservableRangeCollection<T> where T : IPyjamasListItem
    {
        private readonly Color _evenColor;
        private readonly Color _oddColor;

        public PyjamasObservableRangeCollection(Color evenColor, Color oddColor)
        {
            _evenColor = evenColor;
            _oddColor = oddColor;
        }

        public override void ClearAndAdd(IEnumerable<T> collection)
        {
            if (Count > 0) Clear();

            // A null or empty source still clears the existing items and leaves the collection
            // empty.
            if (collection == null || !collection.Any())
                return;

            var list = collection.ToList();

            for (var i = 0; i < list.Count; i++)
            {
                var index = i == 0 ? 0 : i % 2;
                list[i].BackgroundColor = index == 0 ? _evenColor : _oddColor;
            }

            base.ClearAndAdd(list);
        }
    }
}
