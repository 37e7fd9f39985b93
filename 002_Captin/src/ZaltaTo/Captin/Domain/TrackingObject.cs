/*
 * Describes a tracked object with its groups and time-stamped positions. CreateNew gives it a new
 * Guid and descriptor, and the constructor provides empty collections, so points and groups can be
 * added immediately.
 */
using System;
using System.Collections.Generic;

namespace ZaltaTo.Captin.Domain
{
    public class TrackingObject
    {
        public Guid Id { get; set; }
        public string Descriptor { get; set; }
        public virtual ICollection<TrackingGroup> TrackingGroups { get; set; }
        public virtual ICollection<PointInTime> PointsInTime { get; set; }

        public TrackingObject()
        {
            TrackingGroups = new List<TrackingGroup>();
            PointsInTime = new List<PointInTime>();
        }

        public static TrackingObject CreateNew(string descriptor)
        {
            return new TrackingObject() { Id = Guid.NewGuid(), Descriptor = descriptor };
        }
 
    }
}
