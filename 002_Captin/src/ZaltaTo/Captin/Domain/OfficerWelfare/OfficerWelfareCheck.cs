/*
 * One welfare check of an agent during an incident, with an optional status, a comment, an
 * attached artifact and the notifications linked to it.
 */
namespace ZaltaTo.Captin.Domain.OfficerWelfare
{
    using System;
    using System.Collections.Generic;
    using ZaltaTo.Captin.Domain.Notification;
    using ZaltaTo.Captin.Models.Agency;

    public class OfficerWelfareCheck : BaseEntity<Guid>
    {
        public OfficerWelfareCheck()
        {
            // The list starts empty so notifications can be added right after construction.
            this.Notifications = new List<Notification>();
            this.CreatedDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Null until a status is recorded; Okay is 0, so null and Okay stay distinct.
        /// </summary>
        public OfficerWelfareStatus? OfficerWelfareStatus { get; set; }

        public String Comment { get; set; }

        public DigitalArtifact DigitalArtifact { get; set; }

        public Incident Incident { get; set; }

        public Guid IncidentId { get; set; }

        public Agent Agent { get; set; }

        public Guid AgentId { get; set; }

        public virtual ICollection<Notification> Notifications { get; set; }
    }
}
