/*
 * Four states of an agency invite, from Accepted as zero to Cancelled as three.
 */
namespace ZaltaTo.Captin.Models.Agency
{
    public enum InviteAgencyStatus
    {
        Accepted,
        Rejected,
        Pending,
        Cancelled
    }
}
