/*
 * Invites members, listed by id, to a named group; Members starts null and InvestigativeTeamId is
 * optional.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;
using System.Collections.Generic;

    public class InviteToGroupChatArgs : CaptinMessageArgsBase
    {
        public string GroupName { get; set; }
        public string InvitationTo { get; set; }
        public List<Guid> Members { get; set; }
        public Guid? InvestigativeTeamId { get; set; }
    }
}
