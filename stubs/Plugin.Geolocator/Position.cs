// Stand-in for Xam.Plugin.Geolocator (not served here): Abstractions.Position, a latitude/longitude pair.
namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
