/*
 * Names a chat group and the moderator to assign, by name and by identifier, on top of the base
 * message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class AssignModeratorToChatGroupArgs : CaptinMessageArgsBase
    {
        public string GroupName { get; set; }
        public string Moderator { get; set; }
        public Guid ModeratorId { get; set; }
    }
}
