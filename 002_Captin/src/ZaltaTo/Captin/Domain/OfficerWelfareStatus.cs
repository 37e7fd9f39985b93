/*
 * Welfare states; Okay is 0, so it is the default value.
 */
namespace ZaltaTo.Captin.Domain
{
    public enum OfficerWelfareStatus
    {
        Okay,
        NeedHelp,
        NeedMedical,
        Unresponsive,
    }
}
