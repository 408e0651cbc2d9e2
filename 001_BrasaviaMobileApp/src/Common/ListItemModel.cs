/*
 * Plain list item with settable first and last flags; unlike the view model variant, changes raise
 * no notifications.
 */
namespace Brasavia.Mobile.App.Common
{
    public abstract class ListItemModel : IListItem
    {
        /// <inheritdoc />
        public bool IsFirstItem { get; set; }

        public bool IsNotFirstItem => !IsFirstItem;

        /// <inheritdoc />
        public bool IsLastItem { get; set; }

        public bool IsNotLastItem => !IsLastItem;
    }
}
