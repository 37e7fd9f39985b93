/*
 * A task with a priority, status, description, location, creation time, optional completion time
 * and a list of owning agents.
 */
namespace ZaltaTo.Captin.Domain
{
    using System;
    using System.Collections.Generic;
    using ZaltaTo.Captin.Infrastructure.Geospatial;
    using ZaltaTo.Captin.Models.Agency;
    using ZaltaTo.Captin.Models.Location;

    public class TaskItem : BaseEntity<Guid>
    {
        public TaskItem()
        {
            // Owners starts empty. Priority defaults to High and Status to Unassigned, the zero
            // values of their enums.
            this.Owners = new List<Agent>();
            this.CreatedDateTime = DateTime.UtcNow;
        }

        public TaskPriority Priority { get; set; }

        public TaskStatus Status { get; set; }

        public String Description { get; set; }

        public GeoPosition Location { get; set; }

        public DateTime CreatedUTC { get; set; }

        public DateTime? CompletedUTC { get; set; }

        public List<Agent> Owners { get; set; }
    }
}
