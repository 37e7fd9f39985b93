/*
 * Models a direct message between two agents: content, a timestamp and attached artifacts, with
 * the sender and recipient held both as identifiers and as agent objects. A client-side
 * conversation holder keeps a participant list.
 */
using Models.Brief;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Message
{
	[Preserve (AllMembers = true)]
	public class PrivateMessage : BaseModel
	{
		public PrivateMessage()
		{
			DigitalArtifacts = new ObservableCollection<DigitalArtifact>();
		}

		/// <summary>
		/// SenderId and Sender are independent, so setting Sender does not change SenderId; the
		/// same holds for RecipientId and Recipient.
		/// </summary>
		public Guid SenderId { get; set; }

		private Agency.Agent sender;
		public virtual Agency.Agent Sender
		{
			get
			{
				return sender;
			}
			set
			{
				sender = value;
				OnPropertyChanged("Sender");
			}
		}

		public string Content { get; set; }

		public DateTime TimeStamp { get; set; }

		public Guid RecipientId { get; set; }

		private Agency.Agent recipient;
		public virtual Agency.Agent Recipient
		{
			get
			{
				return recipient;
			}
			set
			{
				recipient = value;
				OnPropertyChanged("Recipient");
			}
		}

		/// <summary>
		/// Declared as ICollection, but the constructor fills it with an empty
		/// ObservableCollection.
		/// </summary>
		public ICollection<DigitalArtifact> DigitalArtifacts { get; set; }

	}

	/// <summary>
	/// Private Message Conversation is what we use on the client for storing a conversation between two users.
	/// </summary>
	[Preserve (AllMembers = true)]
	public class PrivateMessageConversation
	{
		public PrivateMessageConversation()
		{
			// Participants starts empty rather than null.
			Participants = new System.Collections.ObjectModel.ObservableCollection<ZaltaTo.Captin.Models.Agency.Agent>();
		}

		public ObservableCollection<Agency.Agent> Participants { get; set; }
	}
}
