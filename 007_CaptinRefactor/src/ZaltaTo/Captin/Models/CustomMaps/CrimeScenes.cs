/*
 * Extends CustomMaps with a map details id and named polygons, each with coordinates and an
 * optional centre; its nested types cannot be used in place of those in AnnotatedMaps.
 */
using System;
using System.Collections.Generic;

namespace ZaltaTo.Captin.Models.CustomMaps
{
    public class CrimeScenes : CustomMaps
    {
        public Guid mapDetailsId;
        public List<Polygondetail> mapPoints;

        public class Polygondetail
        {
            public string name;
            public List<Coordinates> mapCoordinates;
            public double? centrePointsLatitude;
            public double? centrePointsLongitude;
        }

        public class Coordinates
        {
            public double latitude;
            public double longitude;
        }
    }
}
