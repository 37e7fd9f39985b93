/*
 * Stores one timestamped position sample for a tracking object. Nothing here assigns the Id.
 */
using ZaltaTo.Captin.Infrastructure.Geospatial;
using System;
using ZaltaTo.Captin.Models.Location;

namespace ZaltaTo.Captin.Domain
{
    public class PointInTime
    {
        public Guid Id { get; set; }
        public Guid TrackingObjectId { get; set; }
        public virtual TrackingObject TrackingObject {get;set;}
        public GeoPosition Location { get; set; }
        public DateTime TimestampUTC { get; set; }
    }
}
