/*
 * A drawable map area shape with an optional search grid and marker, whose fill color shows search
 * progress. UpdateColorBasedOnGridState turns it green only when a grid exists and no cell is
 * Dirty, and red otherwise. Reset empties the outline and grid in place and hides the marker.
 */
using GarviTec.ViewModels.Maps;
using ZaltaTo.Captin.Domain.Maps;
using ZaltaTo.Captin.Models.MapAreas;
using MapArea = ZaltaTo.Captin.Models.MapAreas.MapArea;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace GarviTec.Models
{
    public class MapShapeFileLayer : ModifiableViewBase
    {
        /// <summary>
        /// An alpha of 100 out of 255 keeps the red and green fills see-through; HideColor has zero
        /// alpha and so draws nothing.
        /// </summary>
        public static Color DefaultColor = Color.FromRgba(255, 0, 0, 100);
        public static Color ClearedColor = Color.FromRgba(0, 255, 0, 100);
        public static Color HideColor = Color.FromRgba(0, 0, 0, 0);

        public MapArea MapArea { get; set; }
        public ObservableCollection<Point> PolygonPoints { get; set; } = new ObservableCollection<Point>();
        private Color shapeColor = DefaultColor;
        public Color ShapeColor
        {
            get
            {
                return shapeColor;
            }
            set
            {
                shapeColor = value;
                OnPropertyChanged("ShapeColor");
            }
        }
        public ShapeMarker Marker { get; set; }
        private List<GridCell> searchGrid = new List<GridCell>();
        public List<GridCell> SearchGrid
        {
            get
            {
                return searchGrid;
            }
            // Raises PropertyChanged under the name IsGridAvailable, not SearchGrid or
            // HasSearchGrid.
            set
            {
                searchGrid = value;
                OnPropertyChanged("IsGridAvailable");
            }
        }
        public bool HasSearchGrid { get { return SearchGrid.Count != 0; } }

        /// <summary>
        /// Leaves ShapeColor unchanged; call UpdateColorBasedOnGridState afterwards to return to
        /// the default red.
        /// </summary>
        public void Reset()
        {
            PolygonPoints.Clear();
            SearchGrid.Clear();
            if(Marker != null)
                Marker.IsVisible = false;
        }

        /// <summary>
        /// For three cells with one Dirty the result is DefaultColor; with none Dirty it is
        /// ClearedColor; an empty grid gives DefaultColor.
        /// </summary>
        public void UpdateColorBasedOnGridState()
        {
            Color mapColor = DefaultColor;
            if (HasSearchGrid)
            {
                mapColor = ClearedColor;
                foreach (var cell in SearchGrid)
                {
                    if (cell.State == MapAreaGridCellState.Dirty)
                    {
                        mapColor = DefaultColor;
                        break;
                    }
                }
            }
            ShapeColor = mapColor;
        }
    }
}
