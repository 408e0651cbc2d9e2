/*
 * Row-indexed contract for a list whose items can be picked, edited or removed, with per-row
 * checks of which of these actions each row supports.
 */
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Common.Controls.List
{
    public interface IPickableListViewModel
    {
        public RelayCommand<PickableListItemState> ChangeItemState { get; }
        public RelayCommand<int> RemoveItem { get; }
        public RelayCommand<int> EditItem { get; }
        
        bool GetItemState(int rowIndex);
        bool HasItemStateSupport(int rowIndex);
        bool HasItemEditSupport(int rowIndex);
        bool HasItemDeleteSupport(int rowIndex);
    }
}
