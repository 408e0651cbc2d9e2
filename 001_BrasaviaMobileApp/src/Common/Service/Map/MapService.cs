/*
 * Finds the user's position, preferring a recent cached fix over a new lookup, and reports
 * coordinates and timings as Detailed analytics messages. GetUserCoordinatesAsync delegates to
 * GetLocationAsync. That method first requests permission if a permission helper is registered in
 * SimpleIoc. It then tries the last known location and falls back to a low-accuracy request. A
 * null result means permission was refused or no position was found.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Brasavia.Mobile.App.Common.Service.Logging;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Common.Service.Map
{
    public class MapService : IMapService
    {
        private readonly IAnalyticsService _analyticsService;

        public MapService(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        public async Task<Location> GetUserCoordinatesAsync(CancellationToken cancellationToken)
        {
            var location = await GetLocationAsync(cancellationToken);

            // Coordinates are logged only when a location was found; a null result is returned
            // unchanged.
            if (location is object)
            {
                _analyticsService.Track(
                    $"Latitude: {location.Latitude}, Longitude: {location.Longitude}, Altitude: {location.Altitude}",
                    area: AnalyticsAreas.Info,
                    severity: AnalyticsSeverity.Detailed);
            }

            return location;
        }

        private async Task<Location> GetLocationAsync(CancellationToken cancellationToken)
        {
            var sw = Stopwatch.StartNew();

            // The helper is optional. When it is not registered, the lookup goes straight to the
            // Geolocation calls.
            if (SimpleIoc.Default.IsRegistered<IGeolocationPermissionFix>())
            {
                // The helper is disposed right after the permission request, whether or not
                // permission was granted.
                using (var geolocationFix = SimpleIoc.Default.GetInstance<IGeolocationPermissionFix>())
                {
                    var permissionAllowed = await geolocationFix.RequestWhenInUsePermission();
                    if (!permissionAllowed)
                    {
                        return null;
                    }
                }
            }

            var lastLocation = await Geolocation.GetLastKnownLocationAsync();
            // A cached fix is reused only if it is under five minutes old. A fix taken 3 minutes
            // ago is returned at once, while one from 7 minutes ago leads to a new request.
            if (lastLocation is object && IsTimestampRecent(lastLocation.Timestamp))
            {
                _analyticsService.Track(
                    $"Using last known location ({lastLocation.Timestamp}). Took {sw.ElapsedMilliseconds} ms",
                    area: AnalyticsAreas.Info,
                    severity: AnalyticsSeverity.Detailed);
                return lastLocation;
            }

            // Only this step receives the cancellation token. The permission request and the
            // cached lookup cannot be cancelled through it.
            var newLocation = await Geolocation.GetLocationAsync(
                new GeolocationRequest(GeolocationAccuracy.Low),
                cancellationToken);
            if (newLocation is object)
            {
                _analyticsService.Track(
                    $"Using fresh location. Took {sw.ElapsedMilliseconds} ms",
                    area: AnalyticsAreas.Info,
                    severity: AnalyticsSeverity.Detailed);
                return newLocation;
            }

            return null;
        }

        /// <summary>
        /// Subtracting the fix's timestamp from DateTime.UtcNow converts UtcNow to a DateTimeOffset
        /// with a zero offset, so the age is measured in absolute time whatever offset the fix
        /// carries.
        /// </summary>
        private bool IsTimestampRecent(DateTimeOffset utcOffset)
        {
            _analyticsService.Track(
                $"Minutes since last location check: {(DateTime.UtcNow - utcOffset).TotalMinutes}",
                area: AnalyticsAreas.Info,
                severity: AnalyticsSeverity.Detailed);

            // How recent the last known location must be
            var timestampMinutes = 5;

            return (DateTime.UtcNow - utcOffset).TotalMinutes < timestampMinutes;
        }
    }
}
