/*
 * Three narrative kinds, where Case and RecommendedDisposition are aliases equal to Lead and
 * Disposition that also carry the same Description text.
 */
using System.ComponentModel;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Lead
{
    public enum NarrativeType
    {
        [Description("Lead")]
        Lead,
        [Description("Event")]
        Event,
        [Description("Disposition")]
        Disposition,
        [Description("Lead")]
        Case = Lead,
        [Description("Disposition")]
        RecommendedDisposition = Disposition
    }
}
