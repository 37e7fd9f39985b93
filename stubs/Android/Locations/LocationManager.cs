// Stand-in for Xamarin.Android (not served here): Android.Locations.LocationManager, the device's location providers (GPS is on).
namespace Android.Locations
{
    public class LocationManager
    {
        public const string GpsProvider = "gps";

        public static LocationManager Instance { get; } = new LocationManager();

        public bool IsProviderEnabled(string provider) => provider == GpsProvider;
    }
}
