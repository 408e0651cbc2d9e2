/*
 * A collection of filter item view models, titled by the id given to its constructor.
 */
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Search.ListHeader.Popup
{
    public class SearchItemHeader : ObservableRangeCollection<SearchFilterItemViewModel>
    {
        public SearchItemHeader(string id)
        {
            Title = id;
        }

        public string Title { get; }
    }
}
