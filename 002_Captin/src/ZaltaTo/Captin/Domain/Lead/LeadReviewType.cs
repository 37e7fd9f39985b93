/*
 * Review outcomes; Unknown is 0, so it is the default value.
 */
namespace ZaltaTo.Captin.Domain.Lead
{
    public enum LeadReviewType
    {
        Unknown,
        CloseTheLead,
        FollowUp,
        DeadEndLead,
    }
}
