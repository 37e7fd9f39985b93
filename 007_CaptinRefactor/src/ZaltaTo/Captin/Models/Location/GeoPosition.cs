/*
 * Stores a latitude and longitude pair. Both start at 0.0 rather than null, so a new position
 * reads as 0.0, 0.0 until it is set.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Location
{
	[Preserve (AllMembers = true)]
	public class GeoPosition
	{
        public GeoPosition() { }

        public GeoPosition(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double? Latitude { get; set; } = 0.0;

        public double? Longitude { get; set; } = 0.0;
    }
}
