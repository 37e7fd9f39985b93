/*
 * Three availability answers: Available is zero, Later is one and NotNow is two.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Notifications
{
    [Preserve(AllMembers = true)]
    public enum Status
    {
        Available,
        Later,
        NotNow
    }
}
