/*
 * Records one review of an investigative lead: its review type, a comment, and the sender,
 * reviewer and lead identifiers, with no change notifications.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Lead
{
	[Preserve (AllMembers = true)]
	public class LeadReview : BaseModel
	{
		public LeadReviewType LeadReviewType { get; set; }
		public string Comment { get; set; }

		public Guid ReviewSenderId { get; set; }

		public Guid ReviewerId { get; set; }

		public Guid InvestigativeLeadId { get; set; }
	}
}
