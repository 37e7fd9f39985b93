/*
 * Direct message from one agent to one recipient, with optional attached artifacts. Create sets
 * the sender, recipient and content in one step.
 */
namespace ZaltaTo.Captin.Domain.Message
{
    using System;
    using System.Collections.Generic;
    using ZaltaTo.Captin.Models.Agency;

    public class PrivateMessage : Message
    {
        public PrivateMessage()
        {
            // The artifact list starts empty; Create does not fill it.
            this.DigitalArtifacts = new List<DigitalArtifact>();
        }

        public Guid RecipientId { get; set; }

        public virtual Agent Recipient { get; set; }

        public ICollection<DigitalArtifact> DigitalArtifacts { get; set; }

        /// <summary>
        /// Reads sender.Id and recipient.Id, so neither may be null. Id and TimeStamp are set again
        /// here, replacing the values the base constructor just assigned.
        /// </summary>
        public static PrivateMessage Create(Agent sender, Agent recipient, string message)
        {
            var pm = new PrivateMessage
            {
                Id = Guid.NewGuid(),
                TimeStamp = DateTime.UtcNow,
                Content = message,
                Sender = sender,
                SenderId = sender.Id,
                Recipient = recipient,
                RecipientId = recipient.Id,
            };

            return pm;
        }
    }
}
