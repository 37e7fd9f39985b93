/*
 * Team, agent, creator and agency identifiers; not base-derived, so it has no generated Id or
 * timestamp.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class TeamRefreshArgs
    {
        public Guid TeamId { get; set; }
        public Guid AgentId { get; set; }
        public Guid CreatorId { get; set; }
        public Guid AgencyId { get; set; }
    }
}
