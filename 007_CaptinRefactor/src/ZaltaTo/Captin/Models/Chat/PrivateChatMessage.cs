/*
 * Holds one private chat message from a sender to a recipient, each kept both as an id and as an
 * Agent reference.
 */
using ZaltaTo.Captin.Models.Agency;
using System;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Chat
{
	[Preserve(AllMembers = true)]
	public class PrivateChatMessage:BaseModel
	{
		public Guid SenderId { get; set; }
		public virtual Agent Sender { get; set; }
		public string Content { get; set; }
		public DateTime TimeStamp { get; set; }
		public Guid RecipientId { get; set; }
		public virtual Agent Recipient { get; set; }
	}
}
