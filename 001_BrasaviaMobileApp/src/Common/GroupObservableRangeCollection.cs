/*
 * A collection that is itself a list item, so a group can carry first and last flags just like its
 * members.
 */
namespace Brasavia.Mobile.App.Common
{
    public class GroupObservableRangeCollection<T> : ObservableRangeCollection<T>, IListItem where T : IListItem
    {
        /// <inheritdoc />
        public bool IsFirstItem { get; set; }

        public bool IsNotFirstItem => !IsFirstItem;

        /// <inheritdoc />
        public bool IsLastItem { get; set; }

        public bool IsNotLastItem => !IsLastItem;
    }
}
