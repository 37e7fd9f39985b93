/*
 * Holds one timestamped text entry on an investigative lead, written by an agent, with attached
 * digital artifacts. The constructor does not set TimeStamp, so it stays default(DateTime) until
 * assigned.
 */
using System;
using System.Collections.Generic;
using ZaltaTo.Captin.Models.Agency;

namespace ZaltaTo.Captin.Domain
{
    public class LeadNarrative : BaseEntity<Guid>
    {
        public LeadNarrative()
        {
            DigitalArtifacts = new List<DigitalArtifact>();
            CreatedDateTime = DateTime.UtcNow;
        }

        public Guid InvestigativeLeadId { get; set; }

        public virtual InvestigativeLead InvestigativeLead { get; set; }

        public DateTime TimeStamp { get; set; }

        public string Text { get; set; }

        public ICollection<DigitalArtifact> DigitalArtifacts { get; set; }

        public Guid AgentId { get; set; }

        public virtual Agent Agent { get; set; }
    }
}
