/*
 * One cell of a map area's search grid: a label, its grid state, and the polygon points that
 * outline it.
 */
using ZaltaTo.Captin.Domain.Maps;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GarviTec.Models
{
    public class GridCell
    {
        public string Name { get; set; } = "";
        public MapAreaGridCellState State { get; set; }
        public List<Point> PolygonPoints = new List<Point>();
    }

}
