/*
 * Row for one named point set, linked to its coordinates through CoordinateId, with an optional
 * centre latitude and longitude.
 */
namespace ZaltaTo.Captin.Domain.Maps
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;

    public class MapPoints
    {
        /// <summary>
        /// Database-generated integer key, separate from the PointId Guid.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        public Guid PointId { get; set; }

        public string Name { get; set; }

        public Guid CoordinateId { get; set; }

        public double? CentrePointsLatitude { get; set; }

        public double? CentrePointsLongitude { get; set; }
    }
}
