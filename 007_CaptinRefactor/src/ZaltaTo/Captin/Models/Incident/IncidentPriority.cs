/*
 * Three incident priority levels: High is zero, Normal is one and Low is two.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Incident
{
    [Preserve(AllMembers = true)]
    public enum IncidentPriority
    {
        High,
        Normal,
        Low
    }
}
