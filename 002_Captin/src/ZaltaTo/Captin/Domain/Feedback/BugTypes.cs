/*
 * Bug categories; All is 0, so it is the default value.
 */
namespace ZaltaTo.Captin.Domain.Feedback
{
    public enum BugTypes
    {
        All,
        Crash,
        Performance,
    }
}
