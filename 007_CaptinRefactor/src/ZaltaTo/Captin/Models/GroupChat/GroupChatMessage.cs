/*
 * Holds one message posted in a chat group. The sender is kept as an id, as an Agent reference,
 * and also as a stored name and profile image string.
 */
using ZaltaTo.Captin.Models.Agency;
using System;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.GroupChat
{
	[Preserve(AllMembers = true)]
	public class GroupChatMessage:BaseModel
	{
	    public string SenderName { get; set; }
		public string SenderProfileImage { get; set; }
		public Guid SenderId { get; set; }
		public virtual Agent Sender { get; set; }
		public string Content { get; set; }
		public DateTime TimeStamp { get; set; }
		public Guid ChatGroupId { get; set; }
		public virtual ChatGroup ChatGroup { get; set; }
	}
}
