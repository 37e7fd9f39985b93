/*
 * Response options; Available is 0, so it is the value when Status holds a default.
 */
namespace ZaltaTo.Captin.Domain.Notification
{
    public enum Status
    {
        Available,
        Later,
        NotNow,
    }
}
