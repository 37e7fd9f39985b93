/*
 * Invitation states; Accepted is 0, so an unset value reads as Accepted.
 */
namespace ZaltaTo.Captin.Domain
{
    public enum InviteAgencyStatus
    {
        Accepted,
        Rejected,
        Pending,
        Cancelled,
    }
}
