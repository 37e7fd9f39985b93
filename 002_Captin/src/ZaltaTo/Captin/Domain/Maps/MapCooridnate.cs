/*
 * Row holding one GeoPosition tagged with a CoordinateId. MapPoints carries the same kind of id,
 * so point sets can be matched to their coordinates.
 */
namespace ZaltaTo.Captin.Domain.Maps
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using ZaltaTo.Captin.Infrastructure.Geospatial;
    using ZaltaTo.Captin.Models.Location;

    public class MapCoordinate
    {
        /// <summary>
        /// The database assigns this integer key on insert.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        public Guid CoordinateId { get; set; }

        public GeoPosition Locations { get; set; }
    }
}
