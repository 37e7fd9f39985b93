/*
 * Counts unread messages in one chat group for one recipient agent, holding the group and the
 * agent both as navigations and Guids.
 */
namespace ZaltaTo.Captin.Domain.Chat
{
    using System;
    using ZaltaTo.Captin.Models.Agency;
    using ZaltaTo.Captin.Models.GroupChat;

    public class UnreadGroupChatMessage : BaseEntity<Guid>
    {
        public UnreadGroupChatMessage()
        {
            this.CreatedDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Starts at 0 on construction.
        /// </summary>
        public int UnreadGroupMessageCount { get; set; }

        public Agent Recipient { get; set; }

        public Guid RecipientId { get; set; }

        public ChatGroup ChatGroup { get; set; }

        public Guid ChatGroupId { get; set; }
    }
}
