/*
 * Turns row commands from the list into work on Items. Each command resolves the row index to an
 * item, checks the matching Has...Support method for that row, and only then calls the overridable
 * async step. Subclasses supply the support checks, the per-row state and the edit and remove
 * work. State changes do nothing unless ChangeItemStateAsync is overridden.
 */
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Extensions;
using Brasavia.Mobile.App.Common.Service.Localization;
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Common.Controls.List
{
    /// <summary>
    /// Page view model of a PickableList: the rows (Items) and the per-row state, edit and delete
    /// actions that the list offers. Removal is confirmed with DeleteActionQuestionText first.
    /// </summary>
    public abstract class PickableListViewmodel<T> : PageBaseViewModel, IPickableListViewModel where T : class, IListItem
    {
        /// <summary>
        /// Backing fields for the lazily built commands: each command is created on first read, and
        /// the same instance is returned afterwards.
        /// </summary>
        private RelayCommand<PickableListItemState> _changeItemState;
        private RelayCommand<int> _removeItem;
        private RelayCommand<int> _editItem;

        public ObservableRangeCollection<T> Items { get; } = new ObservableRangeCollection<T>();

        protected virtual string DeleteActionQuestionText => string.Empty;

        public RelayCommand<PickableListItemState> ChangeItemState => _changeItemState ?? (_changeItemState =
            new RelayCommand<PickableListItemState>(async x =>
            {
                // A null payload or an out-of-range index leaves item null, so the command does
                // nothing.
                var item = x == null ? null : GetItemByIndex(x.RowIndex);
                if (item != null && HasItemStateSupport(x.RowIndex))
                    await ChangeItemStateAsync(item, x.State);
            }));

        public RelayCommand<int> RemoveItem => _removeItem ?? (_removeItem = new RelayCommand<int>(async rowIndex =>
        {
            var item = GetItemByIndex(rowIndex);
            if (item == null || !HasItemDeleteSupport(rowIndex))
                return;

            // The answer is compared with the same localized text that was passed as the button,
            // so only that button removes the item; cancel or any other answer leaves it in place.
            var remove = AppResources.Common_Remove;
            var answer = await Xamarin.Forms.Application.Current.MainPage.DisplayCustomActionSheet(DeleteActionQuestionText, AppResources.Alert_Cancel, remove);
            if (answer == remove)
                await RemoveItemAsync(item);
        }));

        public RelayCommand<int> EditItem => _editItem ?? (_editItem = new RelayCommand<int>(async rowIndex =>
        {
            var item = GetItemByIndex(rowIndex);
            if (item != null && HasItemEditSupport(rowIndex))
                await EditItemAsync(item);
        }));

        /// <summary>
        /// Bounds check before indexing: with three items, indexes 0 to 2 return an item, while -1
        /// or 3 return null instead of throwing.
        /// </summary>
        protected T GetItemByIndex(int rowIndex) =>
            rowIndex >= 0 && rowIndex < Items.Count ? Items[rowIndex] : null;

        public abstract bool GetItemState(int rowIndex);

        public abstract bool HasItemStateSupport(int rowIndex);

        public abstract bool HasItemEditSupport(int rowIndex);

        public abstract bool HasItemDeleteSupport(int rowIndex);

        protected abstract Task EditItemAsync(T item);

        protected abstract Task RemoveItemAsync(T item);

        protected virtual Task ChangeItemStateAsync(T item, bool state) => Task.CompletedTask;
    }
}
