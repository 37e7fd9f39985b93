/*
 * Base chat message with a sender, content and UTC timestamp. The constructor gives each instance
 * a new Id and stamps TimeStamp and CreatedDateTime, so subclasses inherit these defaults.
 */
namespace ZaltaTo.Captin.Domain.Message
{
    using System;
    using ZaltaTo.Captin.Models.Agency;

    public class Message : BaseEntity<Guid>
    {
        public Message()
        {
            this.Id = Guid.NewGuid();
            this.TimeStamp = DateTime.UtcNow;
            this.CreatedDateTime = DateTime.UtcNow;
        }

        public Guid SenderId { get; set; }

        public virtual Agent Sender { get; set; }

        public String Content { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
