// Stand-in for Xamarin.Essentials (not served here): Geolocation answers a fixed position (TORRERIO_LATITUDE / TORRERIO_LONGITUDE, else a default).
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Default = 0,
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
        }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        const double DefaultLatitude = 38.8977;
        const double DefaultLongitude = -77.0365;

        static double Setting(string name, double fallback) =>
            double.TryParse(Environment.GetEnvironmentVariable(name), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : fallback;

        /// <summary>
        /// The request's accuracy and timeout are ignored and no device is read, unlike
        /// Xamarin.Essentials. The position comes only from the two environment variables or the
        /// defaults.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request) =>
            Task.FromResult(new Location(Setting("TORRERIO_LATITUDE", DefaultLatitude), Setting("TORRERIO_LONGITUDE", DefaultLongitude)));
    }
}
