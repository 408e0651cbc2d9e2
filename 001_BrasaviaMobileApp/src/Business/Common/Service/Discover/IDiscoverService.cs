/*
 * Declares discover-feed reads for a market and language: the posts themselves, and a count of
 * campaigns since fromDate.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Brasavia.Mobile.App.Business.Common.Service.Discover
{
    public interface IDiscoverService
    {
        Task<IEnumerable<DiscoverPostModel>> GetDiscoverPostsAsync(int marketId, string languageCode, CancellationToken cancellationToken);
        Task<int> GetAmountOfCampaignsSinceDateAsync(int marketId, string languageCode, DateTime fromDate, CancellationToken cancellationToken);
    }
}
