/*
 * Records one comment on an incident, with a sender, text, timestamp and attached digital
 * artifacts. The constructor assigns a new Id, stamps both times from separate clock reads and
 * starts the artifact list empty.
 */
using System;
using System.Collections.Generic;
using ZaltaTo.Captin.Models.Agency;

namespace ZaltaTo.Captin.Domain
{
    public class IncidentCommentIC : BaseEntity<Guid>
    {
        public IncidentCommentIC()
        {
            this.Id = Guid.NewGuid();
            TimeStamp = DateTime.UtcNow;
            CreatedDateTime = DateTime.UtcNow;
            DigitalArtifacts = new List<DigitalArtifact>();
        }
        public Guid SenderId { get; set; }
        public virtual Agent Sender { get; set; }
        public Guid IncidentId { get; set; }
        public virtual Incident Incident { get; set; }
        public string Comment { get; set; }
        public DateTime TimeStamp { get; set; }
        public ICollection<DigitalArtifact> DigitalArtifacts { get; set; }
    }
}
