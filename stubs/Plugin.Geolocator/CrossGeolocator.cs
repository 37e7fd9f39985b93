// Stand-in for Xam.Plugin.Geolocator (not served here): the Plugin.Geolocator namespace, which the app imports but never calls into.
namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
    }
}
