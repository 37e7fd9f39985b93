namespace ZaltaTo.Captin.Domain.Maps
{
    using System;
    using System.Collections.Generic;
    using ZaltaTo.Captin.Infrastructure.Geospatial;
    using ZaltaTo.Captin.Models.Location;

    /// <summary>
    /// A named area on an incident map. GridCells is not initialized, so it is null until assigned.
    /// </summary>
    public class MapArea : BaseEntity<Guid>
    {
        public Guid IncidentId { get; set; }

        public String Name { get; set; }

        public GeoPosition CenterPoint { get; set; }  // either for MapCenter for CrimeScene or Center of a GridCell

        public String PointsData { get; set; }  // GeoPoint or a GeoPath 

        public List<MapAreaGridCell> GridCells { get; set; }
    }
}
