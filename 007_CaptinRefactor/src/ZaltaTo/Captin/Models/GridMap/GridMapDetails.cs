/*
 * Holds grid overlay settings for an incident map made by an agent. It stores geographic starting,
 * current and location points, whose latitudes are nullable, alongside float canvas points. It
 * also stores the grid's overall size, its row and column counts, and the height of a row and
 * width of a column.
 */
using Xamarin.Forms.Internals;
using System;

namespace ZaltaTo.Captin.Models.GridMap
{
    [Preserve(AllMembers = true)]
    public class GridMapDetails : BaseModel
    {
        public Guid incidentId;
        public Guid agentId;
        public String mapType;
        public String description;
        public double? startingPointLatitude;
        public double? startingPointLongitude;
        public double? currentPointLatitude;
        public double? currentPointLongitude;
        public String location;
        public float startingSKPointX;
        public float startingSKPointY;
        public float currentSKPointX;
        public float currentSKPointY;
        public double? locationLatitude;
        public double locationLongitude;
        public double gridWidhth;
        public double gridHeight;
        public int numberOfGridRows;
        public int numberOfGridColumn;
        public double rowHeight;
        public double columnWidhth;
    }
}
