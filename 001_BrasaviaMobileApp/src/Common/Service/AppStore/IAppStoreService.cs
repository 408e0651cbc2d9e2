/*
 * Opens the app's store page or review page, requests a review with an optional test mode, and
 * checks for a newer version.
 */
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Common.Service.AppStore
{
    public interface IAppStoreService
    {
        public void OpenStorePage();
        public void OpenStoreReviewPage();
        public Task RequestReviewAsync(bool testMode = false);
        public Task<(bool hasNewVersion, System.Version newVersion)> GetNewestVersionAsync();
    }
}
