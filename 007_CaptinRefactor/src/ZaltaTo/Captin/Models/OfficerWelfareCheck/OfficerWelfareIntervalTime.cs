/*
 * Intervals between officer welfare checks, each with a Description that states the minutes; the
 * four aliases below share their originals' values, so ThirtyMin equals Each30minutes and both
 * read Every 30 minutes.
 */
using System.ComponentModel;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.OfficerWelfareCheck
{
    [Preserve(AllMembers = true)]
    public enum OfficerWelfareIntervalTime
    {
        /// <summary>
        /// The underlying numbers run from 0 to 3 and are not minute counts, so the interval length
        /// has to be mapped from the member, not read from its number.
        /// </summary>
        [Description("Every 30 minutes")]
        Each30minutes,
        [Description("Every 60 minutes")]
        Each60minutes,
        [Description("Every 90 minutes")]
        Each90minutes,
        /// <summary>
        /// The name counts hours while the Description counts minutes, but 120 minutes is the same
        /// two hours.
        /// </summary>
        [Description("Every 120 minutes")]
        Each2hours,
        [Description("Every 30 minutes")]
        ThirtyMin = Each30minutes,
        [Description("Every 60 minutes")]
        OneHr = Each60minutes,
        [Description("Every 90 minutes")]
        OneHrThirtyMin = Each90minutes,
        [Description("Every 120 minutes")]
        TwoHr = Each2hours
    }
}
