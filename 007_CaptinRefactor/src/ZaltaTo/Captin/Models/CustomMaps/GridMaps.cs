/*
 * Holds grid-on-map state in public fields with no checks: the start and current positions, float
 * X and Y pairs for those points, and the grid's size and row and column counts and sizes.
 */
using ZaltaTo.Captin.Infrastructure.Geospatial;
using ZaltaTo.Captin.Models.Location;

namespace ZaltaTo.Captin.Models.CustomMaps
{
    public class GridMaps : CustomMaps
    {
        public GeoPosition startPointGrid;
        public GeoPosition currentPointGrid;
        public string location;
        public float startingSKPointX;
        public float startingSKPointY;
        public float currentSKPointX;
        public float currentSKPointY;
        public double gridWidhth;
        public double gridHeight;
        public int numberOfGridRows;
        public int numberOfGridColumn;
        public double rowHeight;
        public double columnWidhth;

        /// <summary>
        /// Assigns nothing, so every field keeps its type's default until the caller sets it.
        /// </summary>
        public GridMaps()
        {

        }
    }
}
