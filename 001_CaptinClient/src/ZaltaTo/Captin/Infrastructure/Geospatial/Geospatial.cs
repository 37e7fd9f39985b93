using System;

namespace ZaltaTo.Captin.Infrastructure.Geospatial
{
    /// <summary>
    /// Distances on the earth's surface.
    /// </summary>
    public static class Geospatial
    {
        private const double EarthRadiusInKilometers = 6371.0;

        /// <summary>
        /// The great-circle (haversine) distance between two points given in degrees
        /// </summary>
        public static double DistanceInKilometers(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double dLat = ToRadians(latitude2 - latitude1);
            double dLon = ToRadians(longitude2 - longitude1);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRadians(latitude1)) * Math.Cos(ToRadians(latitude2)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return EarthRadiusInKilometers * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        private static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
    }
}
