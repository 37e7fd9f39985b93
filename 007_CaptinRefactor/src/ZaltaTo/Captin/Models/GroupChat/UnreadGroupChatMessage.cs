/*
 * Holds the number of unread messages in one chat group for one recipient, each kept both as an id
 * and as a reference.
 */
using ZaltaTo.Captin.Models.Agency;
using System;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.GroupChat
{
	[Preserve(AllMembers = true)]
	public class UnreadGroupChatMessage:BaseModel
	{
		public int UnreadGroupMessageCount { get; set; }

		public Agent Recipient { get; set; }
        public Guid RecipientId { get; set; }
        public ChatGroup ChatGroup { get; set; }
        public Guid ChatGroupId { get; set; }
    }
}
