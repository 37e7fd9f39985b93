/*
 * Three lead priority levels, where High is zero, Medium is one and Low is two.
 */
using Xamarin.Forms.Internals;

namespace Models.Lead
{
    [Preserve(AllMembers = true)]
    public enum LeadPriority
    {
        High,
        Medium,
        Low
    }
}
