/*
 * A one-to-one chat message addressed by recipient name or id, with a factory taking sender,
 * recipient and content.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class PrivateChatMessageArgs : CaptinMessageArgsBase
    {
        public Guid IncidentId { get; set; }

        public Guid RecipientId { get; set; }

        public string Recipient { get; set; }

        /// <summary>
        /// Fills Recipient by name only; RecipientId, IncidentId and UserId stay Guid.Empty, and
        /// the initializer's Id and TimeStamp replace those the base constructor set.
        /// </summary>
        public static PrivateChatMessageArgs Create(string sender, string recipient, string content)
        {
            return new PrivateChatMessageArgs
            {
                Id = Guid.NewGuid(),
                TimeStamp = DateTime.UtcNow,
                Username = sender,
                Recipient = recipient,
                MessageContent = content
            };
        }
    }
}
