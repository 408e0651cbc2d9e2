/*
 * Reorders a child collection by moving one item from one index to another.
 */
namespace Brasavia.Mobile.App.Common
{
    public interface IChildCollection
    {
        void Move(int oldIndex, int newIndex);
    }
}
