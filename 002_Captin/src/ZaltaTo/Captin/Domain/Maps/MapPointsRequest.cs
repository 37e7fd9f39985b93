/*
 * Incoming named point set: its positions as an inline list plus an optional centre, where
 * MapPoints refers to coordinates by id.
 */
namespace ZaltaTo.Captin.Domain.Maps
{
    using System.Collections.Generic;
    using ZaltaTo.Captin.Infrastructure.Geospatial;
    using ZaltaTo.Captin.Models.Location;

    public class MapPointsRequest
    {
        public string Name { get; set; }

        public List<GeoPosition> MapCoordinates { get; set; }

        public double? CentrePointsLatitude { get; set; }

        public double? CentrePointsLongitude { get; set; }
    }
}
