/*
 * Holds one annotated map tied to an incident and an agent: its map type, description, a
 * GeoPosition, and the polygons drawn on it as Polygondetail entries.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;
using ZaltaTo.Captin.Models.Location;

namespace ZaltaTo.Captin.Models.AnnotatedMap
{
    [Preserve(AllMembers = true)]
    public class AnnotatedMap : BaseModel
    {
        public Guid mapDetailsId;
        public Guid incidentId;
        public Guid agentId;
        public String mapType;
        public String description;
        public GeoPosition locations;
        public List<Polygondetail> mapPoints;
    }
    
}
