/*
 * Holds the agents taking part in a conversation; the list starts empty so callers can add to it
 * without null checks.
 */
namespace ZaltaTo.Captin.Domain.Message
{
    using System.Collections.Generic;
    using ZaltaTo.Captin.Models.Agency;

    public class MessageConversation
    {
        public MessageConversation()
        {
            this.Participants = new List<Agent>();
        }

        public List<Agent> Participants { get; set; }
    }
}
