/*
 * Tells a search control whether to use suggestions and exposes the recent-search suggestion
 * collection.
 */
using Brasavia.Mobile.App.Features.Search.Model;

namespace Brasavia.Mobile.App.Common.Controls.Search
{
    public interface ISupportSuggestions
    {
        bool UseSuggestions { get; }
        ObservableRangeCollection<RecentSearchViewModel> Suggestions { get; }
    }
}
