/*
 * Hooks for moving, removing and adding items by index in a collection.
 */
namespace Brasavia.Mobile.App.Common
{
    public interface IOrderableCollection
    {
        void DoMoveItem(int oldIndex, int newIndex);
        void DoRemoveItem(int index);
        void DoAddedItem(int index);
    }
}
