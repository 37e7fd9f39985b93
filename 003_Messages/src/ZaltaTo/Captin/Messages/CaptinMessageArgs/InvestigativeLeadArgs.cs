/*
 * Identifies a lead with its incident, agent and creator, plus related tip ids; TipIds has no
 * initializer and starts null.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;
using System.Collections.Generic;

    public class InvestigativeLeadArgs
    {
        public Guid IncidentId { get; set; }
        public Guid LeadId { get; set; }
        public Guid AgentId { get; set; }
        public Guid CreatorId { get; set; }
        public List<Guid> TipIds { get; set; }
    }
}
