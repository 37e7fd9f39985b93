/*
 * Stores one grid map for an incident and agent. It holds geographic start, current and location
 * points, the start and current points again as SK X/Y pairs, and grid sizes and counts kept as
 * strings.
 */
namespace ZaltaTo.Captin.Domain.Maps
{
    using System;

    public class GridMap : BaseEntity<Guid>
    {
        public Guid IncidentId { get; set; }

        public Guid AgentId { get; set; }

        public string MapType { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public double? StartingPointLatitude { get; set; }

        public double? StartingPointLongitude { get; set; }

        public double? CurrentPointLatitude { get; set; }

        public double? CurrentPointLongitude { get; set; }

        /// <summary>
        /// The SK pairs are X/Y values kept apart from the latitude/longitude pairs above, and each
        /// may be null.
        /// </summary>
        public double? StartingSKPointX { get; set; }

        public double? StartingSKPointY { get; set; }

        public double? CurrentSKPointX { get; set; }

        public double? CurrentSKPointY { get; set; }

        public double? LocationLatitude { get; set; }

        public double? LocationLongitude { get; set; }

        /// <summary>
        /// These sizes and counts are strings, so callers must parse them before doing arithmetic;
        /// no format is enforced here.
        /// </summary>
        public string GridWidhth { get; set; }

        public string GridHeight { get; set; }

        public string NumberOfGridRows { get; set; }

        public string NumberOfGridColumn { get; set; }

        public string RowHeight { get; set; }

        public string ColumnWidhth { get; set; }
    }
}
