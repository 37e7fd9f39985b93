namespace ZaltaTo.Captin.Domain.Maps
{
    using System.Collections.Generic;
    using ZaltaTo.Captin.Infrastructure.Geospatial;

    public class MapPointsRequest
    {
        public string Name { get; set; }

        public List<GeoPosition> MapCoordinates { get; set; }

        public double? CentrePointsLatitude { get; set; }

        public double? CentrePointsLongitude { get; set; }
    }
}
