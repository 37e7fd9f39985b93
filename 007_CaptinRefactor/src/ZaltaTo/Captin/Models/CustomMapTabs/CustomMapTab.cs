/*
 * Plain data shapes for map tab details: a summary for one incident, agent and map type, with a
 * count and a list of Description entries, each tying text to a position and a map point id.
 */
using ZaltaTo.Captin.Models.Location;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.CustomMapTabs
{
    using System;
    using System.Collections.Generic;
    using Xamarin.Forms.Internals;

    [Preserve(AllMembers = true)]
    public class CustomMapTabsDetails : BaseModel
    {
        public Guid incidentId;
        public Guid agentId;
        public string mapType;
        public int noOfCount;
        public List<Description> descriptions;
    }
    public class Description
    {
        public Guid incidentId;
        public Guid agentId;
        public string mapType;
        public string description;
        public GeoPosition locations;
        public Guid mapPointId;
        public Guid id;
    }
}
