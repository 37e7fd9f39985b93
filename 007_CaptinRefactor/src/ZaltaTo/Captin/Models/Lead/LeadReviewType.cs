/*
 * Eight review outcomes, and because Unknown is zero, an unset LeadReviewType field defaults to
 * Unknown.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Lead
{
    [Preserve(AllMembers = true)]
    public enum LeadReviewType
    {
        Unknown,
        CloseTheLead,
        FollowUp,
        DeadEndLead,
        Approve,
        ApproveWithCorrections,
        Disapprove,
        ApproveSendToLDA,
    }
}
