/*
 * Allows dragging freely, or limits it to vertical or horizontal movement.
 */
namespace Brasavia.Mobile.App.Common.Controls
{
    public enum DragDirection
    {
        Free,
        VerticalOnly,
        HorizontalOnly
    }
}
