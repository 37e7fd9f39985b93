/*
 * Tip, agent, creator and incident identifiers plus UpdatedText, which stays null unless set.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class TipRefreshArgs
    {
        public Guid TipId { get; set; }
        public Guid AgentId { get; set; }
        public Guid CreatorId { get; set; }
        public Guid IncidentId { get; set; }
        public string UpdatedText { get; set; }
    }
}
