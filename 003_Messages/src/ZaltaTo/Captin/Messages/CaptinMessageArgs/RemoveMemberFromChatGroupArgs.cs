/*
 * Removes a member, given by name and identifier, from the named chat group.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class RemoveMemberFromChatGroupArgs : CaptinMessageArgsBase
    {
        public string GroupName { get; set; }
        public string Member { get; set; }
        public Guid MemberId { get; set; }
    }
}
