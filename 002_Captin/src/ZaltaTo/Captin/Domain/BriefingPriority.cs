/*
 * Briefing priority levels; High is 0, so it is the default.
 */
namespace ZaltaTo.Captin.Domain
{
    public enum BriefingPriority
    {
        High,
        Normal,
        Low,
    }
}
