/*
 * Carries agency, agent and creator identifiers; it does not inherit the shared message base.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class AgencyRefreshArgs
    {
        public Guid AgencyId { get; set; }
        public Guid AgentId { get; set; }
        public Guid CreatorId { get; set; }
    }
}
