/*
 * Base for pages that show a tree as one flat ObservableRangeCollection. Expanding a row asks the
 * subclass for its children and inserts them right after the row. Collapsing removes every row
 * below it, however deep. Select either toggles a row or hands it to OnSelected. All changes to
 * Items and to expansion state run on the UI thread through Dispatcher.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Common.Controls.ExpandableList
{
    public abstract class ExpandableListViewModel<T> : PageBaseViewModel where T : class,IExpandableItem
    {
        private RelayCommand<T> _collapse;
        private RelayCommand<T> _expand;
        private RelayCommand<T> _select;
        /// <summary>
        /// Supplies a parent's children. Returning null or an empty list leaves the parent
        /// collapsed.
        /// </summary>
        protected abstract Task<List<T>> GetChildrenAsync(T viewModel);
        /// <summary>
        /// Called only for selectable rows whose ExpandOnSelected is false.
        /// </summary>
        protected abstract void OnSelected(T viewModel);
        
        public ObservableRangeCollection<T> Items { get; }
        
        protected ExpandableListViewModel()
        {
            Items = new ObservableRangeCollection<T>();
        }
        
        public RelayCommand<T> Expand
        {
            get
            {
                // Any exception from loading children is caught here, so a failed load ends the
                // command quietly and the row stays collapsed.
                return _expand ?? (_expand = new RelayCommand<T>(async item =>
                {
                    try
                    {
                        if (item is null || !item.IsExpandable)
                        {
                            return;
                        }

                        await DoExpandAsync(item).ConfigureAwait(false);
                        
                    }
                    catch
                    {
                    }
                }));
            }
        }

        public RelayCommand<T> Collapse
        {
            get
            {
                return _collapse ?? (_collapse = new RelayCommand<T>(item =>
                {
                    try
                    {
                        if (item is null || !item.IsExpandable)
                        {
                            return;
                        }
                        
                        DoCollapse(item);
                    }
                    catch
                    {
                    }
                }));
            }
        }

        public RelayCommand<T> Select
        {
            get
            {
                return _select ?? (_select = new RelayCommand<T>(async viewModel =>
                {
                    if (viewModel is null || !viewModel.IsSelectable)
                    {
                        return;
                    }

                    // For these rows a tap toggles expansion and OnSelected is never called.
                    if (viewModel.ExpandOnSelected)
                    {
                        if (viewModel.Expanded)
                        {
                            DoCollapse(viewModel);
                        }
                        else
                        {
                            try
                            {
                                await DoExpandAsync(viewModel).ConfigureAwait(false);
                            }
                            catch
                            {
                            }
                        }

                        return;
                    }
                    
                    OnSelected(viewModel);
                }));
            }
        }

        private async Task DoExpandAsync(T parent)
        {
            // Children are fetched before switching to the UI thread, so a slow load does not
            // block it.
            var children = await GetChildrenAsync(parent).ConfigureAwait(false);
            if (children is null || !children.Any())
            {
                return;
            }

            // The index is taken before the UI work runs. If the parent is at index 3, the
            // children go in from index 4. If the parent is not in Items, IndexOf gives -1 and the
            // children go in at index 0.
            var itemIndex = Items.IndexOf(parent) + 1;

            Dispatcher.RunOnUiThread(() =>
            {
                // Expanded is set only after non-empty children arrive. This order lets
                // HandleSiblings see the new state before the rows are inserted.
                parent.Expanded = true;

                foreach (var child in children)
                {
                    child.ParentExpanded = true;
                }

                HandleSiblings(parent);
                Items.InsertRange(children, itemIndex);
            });
        }

        private void DoCollapse(T parent)
        {
            // The Id is read up front because the lambda below runs later on the UI thread.
            var parentCategoryId = parent.Id;
            
            Dispatcher.RunOnUiThread(() =>
            {
                parent.Expanded = false;
                // Collects all descendants before removing any. Removing first would hide the
                // grandchildren, whose parents are no longer in Items to match.
                var itemsToRemove = GetExpandedAndChildren(parentCategoryId);
                
                foreach (var child in itemsToRemove)
                {
                    child.ParentExpanded = false;
                }
                
                HandleSiblings(parent);
                
                Items.RemoveRange(itemsToRemove);
            });
        }

        /// <summary>
        /// Walks Items depth-first from the given Id. For parent A with child B and B's child C, it
        /// returns [B, C]. It only finds rows currently in Items, so the recursion into an
        /// unexpanded child adds nothing.
        /// </summary>
        private List<T> GetExpandedAndChildren(string itemId)
        {
            var result = new List<T>();
            
            foreach (var child in Items.Where(x => x.ParentId == itemId))
            {
                result.Add(child);
                
                if (child.IsExpandable)
                {
                    result.AddRange(GetExpandedAndChildren(child.Id));
                }
            }

            return result;
        }
        
        /// <summary>
        /// Hook called on the UI thread after the parent's Expanded changes and before Items is
        /// modified, for both expand and collapse. The base does nothing.
        /// </summary>
        protected virtual void HandleSiblings(T item)
        {
        }
    }
}
