/*
 * Light projection of one map entry (id, type, description and position), used as an element of
 * MapDetailsCount.Descriptions.
 */
namespace ZaltaTo.Captin.Domain.Maps
{
    using System;
    using ZaltaTo.Captin.Infrastructure.Geospatial;
    using ZaltaTo.Captin.Models.Location;

    public class MapDetailsForCount
    {
        public Guid Id { get; set; }
        public string MapType { get; set; }

        public string Description { get; set; }

        public GeoPosition Location { get; set; }
    }
}
