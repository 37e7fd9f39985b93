/*
 * One map entry for an incident and agent, with a type, description, optional location and a
 * MapPointId. Three Create overloads build it, and the shorter ones lead to the fullest.
 */
namespace ZaltaTo.Captin.Domain.Maps
{
    using System;

    public class MapDetails : BaseEntity<Guid>
    {
        public Guid IncidentId { get; set; }

        public Guid AgentId { get; set; }

        public string MapType { get; set; }

        public string Description { get; set; }

        public double? LocationLatitude { get; set; }

        public double? LocationLongitude { get; set; }

        public Guid MapPointId { get; set; }

        /// <summary>
        /// Sets only a new Id; every other field keeps its default, e.g. Guid.Empty for IncidentId
        /// and null for both coordinates.
        /// </summary>
        public static MapDetails Create()
        {
            var map = new MapDetails
            {
                Id = Guid.NewGuid(),
            };

            return map;
        }

        /// <summary>
        /// Generates a new Id and delegates to the overload that takes an explicit id.
        /// </summary>
        public static MapDetails Create(Guid incidentId, Guid agentId, string mapType, string description, double? locationLatitude, double? locationLongitude, Guid mapPointId)
        {
            return Create(Guid.NewGuid(), incidentId, agentId, mapType, description, locationLatitude, locationLongitude, mapPointId);
        }

        /// <summary>
        /// Assigns every field from its argument, including a caller-chosen id; latitude and
        /// longitude may be null.
        /// </summary>
        public static MapDetails Create(Guid id, Guid incidentId, Guid agentId, string mapType, string description, double? locationLatitude, double? locationLongitude, Guid mapPointId)
        {
            var map = new MapDetails
            {
                Id = id,
                IncidentId = incidentId,
                AgentId = agentId,
                MapType = mapType,
                Description = description,
                LocationLatitude = locationLatitude,
                LocationLongitude = locationLongitude,
                MapPointId = mapPointId,
            };

            return map;
        }
    }
}
