/*
 * Groups map entries of one type for an incident and agent, pairing a count with their
 * descriptions.
 */
namespace ZaltaTo.Captin.Domain.Maps
{
    using System;
    using System.Collections.Generic;

    public class MapDetailsCount
    {
        public Guid IncidentId { get; set; }

        public Guid AgentId { get; set; }

        public string MapType { get; set; }

        /// <summary>
        /// Set on its own; nothing here keeps it equal to Descriptions.Count.
        /// </summary>
        public int NoOfCount { get; set; }

        public List<MapDetailsForCount> Descriptions { get; set; }
    }
}
