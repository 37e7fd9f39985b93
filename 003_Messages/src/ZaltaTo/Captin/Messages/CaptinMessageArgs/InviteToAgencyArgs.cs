/*
 * Invitation identifiers; Id here is a plain property with no generated default, unlike the
 * base-derived args.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class InviteToAgencyArgs
    {
        public Guid Id { get; set; }
        public Guid AgencyId { get; set; }
        public Guid AgentId { get; set; }
    }
}
