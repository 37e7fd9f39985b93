/*
 * A named polygon: its vertex list plus an optional centre point whose two coordinates stay null
 * until set.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.AnnotatedMap
{
    public class Polygondetail
    {

        public String name;
        public List<Coordinates> mapCoordinates;
        public Double? centrePointsLatitude;
        public Double? centrePointsLongitude;
    }
}
