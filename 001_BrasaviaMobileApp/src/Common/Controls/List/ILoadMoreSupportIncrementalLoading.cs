/*
 * Exposes a command that a list can invoke to load more items.
 */
using GalaSoft.MvvmLight.Command;

namespace Brasavia.Mobile.App.Common.Controls.List
{
    public interface ILoadMoreSupportIncrementalLoading
    {
        RelayCommand<object> LoadMoreItems { get; }
    }
}
