/*
 * A search result row tagged with the Header item type, with a change-notifying Title and a
 * settable ProductId; nothing in this class fills either.
 */
using Brasavia.Mobile.App.Business.Common.Service.Find;
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Search.Categories
{
    public class HeaderFakeSearchResultViewModel
        : ListItemMinimalBaseViewModel, ISearchResultItem
    {
        private string _title;

        public SearchResultItemType ItemType => SearchResultItemType.Header;

        public int ProductId { get; set; }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }
    }
}
