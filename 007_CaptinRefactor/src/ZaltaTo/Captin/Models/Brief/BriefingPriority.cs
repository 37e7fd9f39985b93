/*
 * Three briefing priorities, where HighPriority and NormalPriority are aliases that compare equal
 * to High and Normal.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Brief
{
    [Preserve(AllMembers = true)]
    public enum BriefingPriority
    {
        High,
        Normal,
        Low,
        HighPriority = High,
        NormalPriority = Normal,
    }
}
