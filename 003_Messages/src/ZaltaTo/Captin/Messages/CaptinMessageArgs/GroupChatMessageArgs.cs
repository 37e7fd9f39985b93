/*
 * A group chat message: base fields plus group name and incident, with a factory for the common
 * sender, group and content case.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class GroupChatMessageArgs : CaptinMessageArgsBase
    {
        public string GroupName { get; set; }
        public Guid IncidentId { get; set; }

        /// <summary>
        /// The initializer sets Id and TimeStamp again after the base constructor already did;
        /// IncidentId and UserId stay Guid.Empty unless set afterwards.
        /// </summary>
        public static GroupChatMessageArgs Create(string sender, string groupName, string content)
        {
            return new GroupChatMessageArgs
            {
                Id = Guid.NewGuid(),
                Username = sender,
                GroupName = groupName,
                MessageContent = content,
                TimeStamp = DateTime.UtcNow
            };
        }
    }
}
