/*
 * Shared fields for message args: every derived type inherits a fresh Id and UTC timestamp from
 * this constructor, plus user, content and profile image fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class CaptinMessageArgsBase
    {
        public CaptinMessageArgsBase()
        {
            // Each instance gets a new Guid here, so separately built args carry distinct Ids
            // unless a caller overwrites them.
            this.Id = Guid.NewGuid();
            this.TimeStamp = DateTime.UtcNow;
        }

        public Guid Id { get; set; }
        public Guid UserId { get; set; }
        public string Username { get; set; }
        public string MessageContent { get; set; }
        public string ProfileImage { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
