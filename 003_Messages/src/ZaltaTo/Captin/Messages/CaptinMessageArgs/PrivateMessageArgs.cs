/*
 * Same fields as PrivateChatMessageArgs but with no factory; recipient and incident are set
 * directly.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class PrivateMessageArgs : CaptinMessageArgsBase
    {
        public Guid IncidentId { get; set; }

        public Guid RecipientId { get; set; }

        public string Recipient { get; set; }
    }
}
