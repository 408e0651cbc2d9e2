/*
 * Search result list row marked as a product, a category or a header, and carrying a product id.
 */
using System.ComponentModel;
using Brasavia.Mobile.App.Common;

namespace Brasavia.Mobile.App.Features.Search
{
    public enum SearchResultItemType
    {
        Product,
        Category,
        Header
    }

    public interface ISearchResultItem : IListItem
    {
        int ProductId { get; }
        SearchResultItemType ItemType { get; }
    }
}
