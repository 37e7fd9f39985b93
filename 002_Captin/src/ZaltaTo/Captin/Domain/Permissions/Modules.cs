/*
 * Application areas in the permissions namespace, running from Application (0) to Other as the
 * last value.
 */
namespace ZaltaTo.Captin.Domain.Permissions
{
    public enum Module
    {
        Application,
        Agency,
        User,
        Incident,
        Brief,
        Lead,
        Map,
        Notes,
        BugReport,
        Configuration,
        Tip,
        Communication,
        WelfareCheck,
        CrimeScence,
        Evidence,
        MessageIC,
        Other,
    }
}
