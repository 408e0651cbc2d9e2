/*
 * Declares app content and app limitation lookups per market and language. ShouldFailOnException
 * answers synchronously, for a given url, whether an exception there counts as failure.
 */
using Akavache;
using Brasavia.Mobile.App.Business.Common.Constants;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.AppContent
{
    public interface IAppContentService
    {
        Task<AppContentModel> GetAppContentDataAsync(int marketId, string languageId, CancellationToken cancellationToken = default);
        Task<AppLimitationModel> GetAppLimitationAsync(string url, int marketId, string languageId, CancellationToken cancellationToken);

        bool ShouldFailOnException(string url);
    }
}
