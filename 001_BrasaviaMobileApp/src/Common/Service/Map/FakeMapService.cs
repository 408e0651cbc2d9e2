/*
 * Location service returning one fixed latitude/longitude pair after a 100 ms delay; the interface
 * method ignores its cancellation token and wraps the pair in a Location.
 */
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Common.Service.Map
{
    public class FakeMapService : IMapService
    {
        public async Task<(double latitude, double longitude)> GetUserCoordinatesAsync()
        {
            await Task.Delay(100);
            return (56.0788008, 12.7347189);
        }

        async Task<Location> IMapService.GetUserCoordinatesAsync(CancellationToken cancellationToken)
        {
            var (latitude, longitude) = await GetUserCoordinatesAsync();
            return new Location(latitude, longitude);
        }
    }
}
