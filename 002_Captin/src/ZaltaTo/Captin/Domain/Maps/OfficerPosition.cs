/*
 * Records an agent's current geographic point for a map entry and incident, with a free-text Flag;
 * the audit fields come from BaseEntity.
 */
namespace ZaltaTo.Captin.Domain.Maps
{
    using System;
    using ZaltaTo.Captin.Infrastructure.Geospatial;
    using ZaltaTo.Captin.Models.Location;

    public class OfficerPosition : BaseEntity<Guid>
    {
        public Guid MapDetailsId { get; set; }

        public Guid IncidentId { get; set; }

        public Guid AgentId { get; set; }

        public GeoPosition CurrentPoint { get; set; }

        public string Flag { get; set; }
    }
}
