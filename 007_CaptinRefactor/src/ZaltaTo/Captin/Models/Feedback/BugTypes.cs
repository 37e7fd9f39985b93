/*
 * Six kinds of feedback report, with All at zero ahead of Crash.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Feedback
{
    [Preserve(AllMembers = true)]
    public enum BugTypes
    {
        All,
        Crash,
        Performance,
        Bug,
        Problem,
        Feedback
    }
}
