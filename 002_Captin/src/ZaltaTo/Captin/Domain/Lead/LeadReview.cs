/*
 * Records one review of an investigative lead: the outcome type, a comment, the agent who sent it,
 * the agent who reviews it and the lead itself. Each of the three links is held both as a
 * navigation and as a Guid.
 */
namespace ZaltaTo.Captin.Domain.Lead
{
    using System;
    using ZaltaTo.Captin.Models.Agency;

    public class LeadReview : BaseEntity<Guid>
    {
        public LeadReview()
        {
            this.CreatedDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Unknown is 0, so a review built without this field reads as Unknown.
        /// </summary>
        public LeadReviewType LeadReviewType { get; set; }

        public String Comment { get; set; }

        public Guid ReviewSenderId { get; set; }

        public virtual Agent ReviewSender { get; set; }

        public Guid ReviewerId { get; set; }

        public virtual Agent Reviewer { get; set; }

        public Guid InvestigativeLeadId { get; set; }

        public virtual InvestigativeLead InvestigativeLead { get; set; }

        /// <summary>
        /// Reads the Id of reviewSender, reviewer and investigativeLead, so none of them may be
        /// null. Id is a new Guid, and CreatedDateTime comes from the constructor.
        /// </summary>
        public static LeadReview Create(string comment, LeadReviewType leadReviewType, Agent reviewSender, Agent reviewer, InvestigativeLead investigativeLead)
        {
            var LeadReview = new LeadReview
            {
                Id = Guid.NewGuid(),
                LeadReviewType = leadReviewType,
                Comment = comment,
                ReviewSender = reviewSender,
                ReviewSenderId = reviewSender.Id,
                Reviewer = reviewer,
                ReviewerId = reviewer.Id,
                InvestigativeLead = investigativeLead,
                InvestigativeLeadId = investigativeLead.Id,
            };

            return LeadReview;
        }
    }
}
