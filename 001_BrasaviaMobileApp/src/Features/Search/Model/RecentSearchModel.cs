/*
 * Holds one recent search: its text value and its search type.
 */
namespace Brasavia.Mobile.App.Features.Search.Model
{
    public class RecentSearchModel
    {
        public string Value { get; set; }

        public RecentSearchType SearchType { get; set; }
    }
}
