/*
 * Layout modes for the drag-and-drop list: linear, grid or carousel.
 */
namespace Brasavia.Mobile.App.Common.Controls
{
    public enum DragAndDropListViewLayout
    {
        Linear,
        Grid,
        Carousel
    }
}
