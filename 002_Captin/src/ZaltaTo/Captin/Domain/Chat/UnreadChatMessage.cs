/*
 * Counts unread direct chat messages from one sender agent to one recipient agent, holding each
 * agent as a navigation and a Guid.
 */
namespace ZaltaTo.Captin.Domain.Chat
{
    using System;
    using ZaltaTo.Captin.Models.Agency;

    public class UnreadChatMessage : BaseEntity<Guid>
    {
        public UnreadChatMessage()
        {
            this.CreatedDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Starts at 0 on construction.
        /// </summary>
        public int UnreadChatMessageCount { get; set; }

        public Agent Sender { get; set; }

        public Guid SenderId { get; set; }

        public Agent Recipient { get; set; }

        public Guid RecipientId { get; set; }
    }
}
