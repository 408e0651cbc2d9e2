using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Common.Service.Map
{
    /// <summary>
    /// Location lookup for map features.
    /// </summary>
    public interface IMapService
    {
        /// <summary>
        /// Gets coordinates of current user's position.
        ///
        /// You need "Location In The Background" permission for this to work on ios:
        /// 
        /// https://docs.microsoft.com/en-us/xamarin/essentials/geolocation
        /// </summary>
        /// <param name="cancellationToken">Cancellation source</param>
        /// <returns>The location of the user</returns>
        public Task<Location?> GetUserCoordinatesAsync(CancellationToken cancellationToken);
    }
}
