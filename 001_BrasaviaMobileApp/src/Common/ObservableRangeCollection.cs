/*
 * Observable collection of list items that can replace, append, insert and remove many items at
 * once, raising one batch of notifications instead of one per item. It marks the first and last
 * items through their IListItem flags so templates can style list ends. Bulk adds write straight
 * into Items, then raise Count, Item[] and a single CollectionChanged, either Reset or Add with
 * the range and its start index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Brasavia.Mobile.App.Common
{
    public class ObservableRangeCollection<T> : ObservableCollection<T> where T : IListItem
    {
        public ObservableRangeCollection()
        {
        }

        /// <summary>
        /// Marks the first and last of the given items after the base constructor has added them.
        /// </summary>
        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {
            HandleListItem(collection);
        }

		/// <summary>
		/// Clears with a normal Reset, then adds the whole list in one step with a second Reset; a
		/// null or empty input leaves the collection empty.
		/// </summary>
		public virtual void ClearAndAdd(IEnumerable<T> collection)
        {
            if (Count > 0)
            {
                Clear();
            }

            if (collection != null && collection.Any())
            {
                var list = collection.ToList();

                HandleListItem(list);

                InternalAddRange(list, NotifyCollectionChangedAction.Reset);
            }
        }

        /// <summary>
        /// Works like ClearAndAdd, but adds through the base Add, which raises one Add notification
        /// per item.
        /// </summary>
        public void ClearAndAddOneByOne(IEnumerable<T> collection)
        {
            if (Count > 0)
            {
                Clear();
            }

            if (collection != null && collection.Any())
            {
                var list = collection.ToList();

                HandleListItem(list);

                foreach (var item in list)
                {
                    base.Add(item);
                }
            }
        }

        /// <summary>
        /// Sets IsFirstItem on the first element and IsLastItem on the last; flags already true on
        /// other elements are not reset, and a single element gets both.
        /// </summary>
        public void HandleListItem(IEnumerable<T> collection)
        {
            if (collection == null || !collection.Any())
                return;

            var first = collection.FirstOrDefault();
            if (first != null)
                first.IsFirstItem = true;

            var last = collection.LastOrDefault();
            if (last != null)
                last.IsLastItem = true;
        }

        /// <summary>
        /// Appends after the current end, moving the last flag; IsFirstItem is not touched. E.g.
        /// with 3 items present, adding 2 moves the last flag from index 2 to index 4.
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null || !collection.Any())
                return;

            var list = collection.ToList();

            if (Count > 0)
            {
                var last = this.Items.Last();
                if (last != null)
                    last.IsLastItem = false;
            }

            var lastitem = list.Last();
            if (lastitem != null)
                lastitem.IsLastItem = true;

            InternalAddRange(list, NotifyCollectionChangedAction.Add);
        }

        /// <summary>
        /// Fix for when no content in List (CollectionView does not handle changes from Range Collections and does not react without ClearAndAssign() and Reset!)
        /// </summary> 
        private void InternalAddRange(List<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            // Any exception, including the argument checks below, is logged through the locator's
            // logger and swallowed, so callers never see it.
            try
            {
                switch (notificationMode)
                {
                    case NotifyCollectionChangedAction.Add:
                    case NotifyCollectionChangedAction.Reset:
                        if (collection == null)
                        {
                            throw new ArgumentNullException(nameof(collection));
                        }

                        // Throws when called from within a CollectionChanged handler that is
                        // changing the collection; here that exception is then logged.
                        CheckReentrancy();

                        if (notificationMode == NotifyCollectionChangedAction.Reset)
                        {
                            foreach (var i in collection)
                            {
                                Items.Add(i);
                            }

                            // Items is written directly, so these notifications replace the ones
                            // ObservableCollection would raise per item.
                            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

                            return;
                        }

                        // Captured before adding so the Add event reports where the new range
                        // begins, e.g. 3 for a list that had 3 items.
                        var startIndex = Count;
                        var changedItems = collection;

                        foreach (var i in changedItems)
                        {
                            Items.Add(i);
                        }

                        // An empty range adds nothing and raises no events.
                        if (changedItems.Count == 0)
                        {
                            return;
                        }

                        OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedItems, startIndex));
                        return;
                    default:
                        throw new ArgumentException("Mode must be either Add or Reset for AddRange.", nameof(notificationMode));
                }
            }
            catch (Exception e)
            {
                ViewModelLocator.Logger.TrackError(e);
            }
        }

        /// <summary>
        /// Inserts the items in order from fromIndex, e.g. inserting [x, y] at 1 into [a, b] gives
        /// [a, x, y, b]. It then refreshes the first and last flags over the whole collection.
        /// </summary>
        public void InsertRange(IEnumerable<T> collection, int fromIndex)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            CheckReentrancy();

            var startIndex = fromIndex;
            var changedItems = collection is List<T> ? (List<T>)collection : new List<T>(collection);
            foreach (var i in changedItems)
            {
                Items.Insert(startIndex, i);
                startIndex++;
            }

            HandleListItem(Items);

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedItems, fromIndex));
        }

        public void RemoveRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            CheckReentrancy();

            var changedItems = collection is List<T> ? (List<T>)collection : new List<T>(collection);

            for (var i = 0; i < changedItems.Count; i++)
            {
                if (!Items.Remove(changedItems[i]))
                {
                    // Items not present are dropped from changedItems, and from the caller's own
                    // list when a List was passed; i-- revisits the shifted index.
                    changedItems.RemoveAt(i);
                    i--;
                }
            }

            // Recomputes the ends after removal; flags on items that were ends before are left
            // set.
            HandleListItem(Items);

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            // Raises Reset, so views reload the whole list instead of receiving the removed items.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
