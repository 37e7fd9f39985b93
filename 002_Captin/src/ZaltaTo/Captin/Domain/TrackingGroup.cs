/*
 * Names a group of tracking objects. It pairs with TrackingObject.TrackingGroups to form a
 * many-to-many link. The constructor does not assign TrackingGroupId.
 */
using System;
using System.Collections.Generic;

namespace ZaltaTo.Captin.Domain
{
    public class TrackingGroup 
    {
        public Guid TrackingGroupId { get; set; }

        public string Name { get; set; }

        public virtual ICollection<TrackingObject> TrackingObjects { get; set; }

        public TrackingGroup()
        {
            TrackingObjects = new List<TrackingObject>();
        }
    }
}
