/*
 * Describes user changes: new and deleted user ids, the agent and editor, and flags for lock,
 * password reset and deletion; unset Guids stay Guid.Empty.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class UserRefreshArgs
    {
        public Guid NewUserId { get; set; }
        public Guid DeleteUserId { get; set; }
        public Guid AgentId { get; set; }
        public Guid EditorId { get; set; }
        public bool IsLocked { get; set; }
        public bool IsPasswordReset { get; set; }
        public bool IsDeleted { get; set; }
    }
}
