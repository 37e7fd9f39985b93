/*
 * Holds a collected piece of evidence: description, collection time, collecting agent, location
 * and digital artifacts. The constructor creates an empty artifact list and a new GeoPosition, so
 * neither is null on a new instance.
 */
using System;
using Xamarin.Forms.Internals;
using ZaltaTo.Captin.Models.Location;
using System.Collections.Generic;
using Models.Brief;

namespace ZaltaTo.Captin.Models.Evidence
{

    [Preserve(AllMembers = true), Serializable()]
    public class EvidenceItem : BaseModel
    {
        public string Description { get; set; }
        //This date is in UTC
        public DateTime CollectedTimeUTC { get; set; }
		public Guid CollectingAgentId { get; set; }
		public GeoPosition Location { get; set; }
        public List<DigitalArtifact> DigitalArtifacts { get; set; }
		public EvidenceItem()
		{
			DigitalArtifacts = new List<DigitalArtifact>();
			Location = new GeoPosition();
		}
	}
}
