/*
 * Marker for a map area, shown with a fixed shape icon and carrying the area's id.
 */
using System;

namespace GarviTec.ViewModels.Maps
{
    public class ShapeMarker : MapMarkerBase
    {
        public Guid MapAreaID { get; set; }

        public ShapeMarker() => ImagePath = "Assets/Shape.png";

    }
}
