/*
 * Keyword, agent, agency and creator identifiers; not base-derived, so it has no generated Id or
 * timestamp.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class TipKeywordRefreshArgs
    {
        public Guid AgentId { get; set; }
        public Guid AgencyId { get; set; }
        public Guid KeywordId { get; set; }
        public Guid CreatorId { get; set; }
    }
}
