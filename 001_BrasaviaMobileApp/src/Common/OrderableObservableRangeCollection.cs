/*
 * Collection that forwards reorder, add and delete requests. Moves go to the first element when it
 * is a child collection. Adds and deletes call the supplied weak actions only while their targets
 * are alive.
 */
using GalaSoft.MvvmLight.Helpers;
using System.Collections.ObjectModel;
using System.Linq;

namespace Brasavia.Mobile.App.Common
{
	public class OrderableObservableRangeCollection<T> : ObservableCollection<T>, IOrderableCollection
	{
		private readonly WeakAction<int> _addAction;
		private readonly WeakAction<int> _deleteAction;

		public OrderableObservableRangeCollection(WeakAction<int> addAction, WeakAction<int> deleteAction)
		{
			_addAction = addAction;
			_deleteAction = deleteAction;
		}

		public void DoMoveItem(int oldIndex, int newIndex)
		{
			if (Items.First() is IChildCollection items)
				items.Move(oldIndex, newIndex);
		}

		public void DoAddedItem(int index)
		{
			// If the target has been collected, the call is dropped without notice.
			if (_addAction != null && _addAction.IsAlive)
				_addAction.Execute(index);
		}
		public void DoRemoveItem(int index)
		{
			if (_deleteAction != null && _deleteAction.IsAlive)
				_deleteAction.Execute(index);
		}
	}
}
