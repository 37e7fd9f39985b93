/*
 * A plain settable record that pairs an agent id with one check-in time and one check-out time.
 */
using System;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.ActivityLog
{
    [Preserve(AllMembers = true)]
    public class CheckInOut
    {
        public Guid AgentId { get; set; }
        public DateTime CheckInTime { get; set; }
        /// <summary>
        /// If this is never assigned, it stays at DateTime.MinValue, the default for a DateTime.
        /// </summary>
        public DateTime CheckOutTime { get; set; }
    }
}
