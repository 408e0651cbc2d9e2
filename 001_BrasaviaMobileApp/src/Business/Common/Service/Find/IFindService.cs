/*
 * Declares search, taking a SearchFilter and returning a SearchResultModel; cancellation is
 * optional.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Find
{
    public interface IFindService
    {
        Task<SearchResultModel> GetSearchResultAsync(SearchFilter filter, CancellationToken cancellationToken = default);
    }
}
