/*
 * Holds identifiers for a brief, agent, incident and creator plus two flags; not being
 * base-derived, it gets no generated Id or timestamp.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class BriefRefreshArgs
    {
        public Guid BriefId { get; set; }
        public Guid AgentId { get; set; }
        public Guid IncidentId { get; set; }
        public Guid CreatorId { get; set; }
        public bool IsBrief { get; set; }
        public bool IsDeletedParentBrief { get; set; }
    }
}
