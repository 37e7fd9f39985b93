/*
 * Request shape for saving a map entry: ids, type, description, a position and a list of named
 * point sets, each with its own coordinates and centre.
 */
namespace ZaltaTo.Captin.Domain.Maps
{
    using System;
    using System.Collections.Generic;
    using ZaltaTo.Captin.Infrastructure.Geospatial;
    using ZaltaTo.Captin.Models.Location;

    public class MapDetailsRequest
    {
        public Guid MapDetailsId { get; set; }
        public Guid IncidentId { get; set; }

        public Guid AgentId { get; set; }

        public string MapType { get; set; }

        public string Description { get; set; }

        public GeoPosition Locations { get; set; }

        public List<MapPointsRequest> MapPoints { get; set; }
    }
}
