/*
 * Incident, agent, agency and creator identifiers, and a flag telling whether officer roles were
 * updated.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class TorrerioIncidentAddArgs
    {
        public Guid IncidentId { get; set; }
        public Guid AgentId { get; set; }
        public Guid AgencyId { get; set; }
        public Guid CreatorId { get; set; }
        public bool IsUpdatedOfficerRoles { get; set; }
    }
}
