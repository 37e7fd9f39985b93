/*
 * Conversation subtype that adds nothing; its participant list comes from MessageConversation.
 */
namespace ZaltaTo.Captin.Domain.Message
{
    public class PrivateMessageConversation : MessageConversation
    {
        public PrivateMessageConversation()
        {
        }
    }
}
