namespace ZaltaTo.Captin.Domain.Maps
{
    using System;

    /// <summary>
    /// Tied to its area only through MapAreaId.
    /// </summary>
    public class MapAreaGridCell : BaseEntity<Guid>
    {
        public Guid MapAreaId { get; set; }

        public String Name { get; set; }

        public MapAreaGridCellState State { get; set; } // Open | Cleared | Ignore

        public String PointsData { get; set; } // GeoPoint or a GeoPath 
    }
}
