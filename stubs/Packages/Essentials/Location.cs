// Stands in for Xamarin.Essentials' Location, Geolocation and the distance between two locations. The
// device's location is the setting BRASAVIA_LOCATION="latitude,longitude" (invariant culture); when it is
// not set, the device has no location and both calls answer null.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double? Altitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }

        /// <summary>Great-circle (haversine) distance on a sphere of the Earth's mean radius.</summary>
        public double CalculateDistance(double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var dLat = Radians(latitudeEnd - Latitude);
            var dLon = Radians(longitudeEnd - Longitude);
            var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Radians(Latitude)) * Math.Cos(Radians(latitudeEnd)) * Math.Pow(Math.Sin(dLon / 2), 2);
            var km = 6371.0 * 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
            return units == DistanceUnits.Miles ? km / 1.609344 : km;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", Latitude, Longitude);
    }

    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public enum GeolocationAccuracy
    {
        Default,
        Lowest,
        Low,
        Medium,
        High,
        Best
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
            DesiredAccuracy = accuracy;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(FromSetting());

        /// <summary>
        /// The request's accuracy is ignored: every accuracy gets the same answer, taken from the
        /// setting.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            return Task.FromResult(FromSetting());
        }

        private static Location FromSetting()
        {
            // A malformed setting also gives null, as if no location were set. For example,
            // "-23.5,-46.6" gives latitude -23.5 and longitude -46.6. With comma decimals,
            // "-23,5,-46,6" splits into four parts, so the device has no location.
            var parts = Environment.GetEnvironmentVariable("BRASAVIA_LOCATION")?.Split(',');
            return parts?.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude)
                ? new Location(latitude, longitude)
                : null;
        }
    }
}
