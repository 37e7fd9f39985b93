/*
 * An incident's Open or Closed state, each with Description text equal to its name.
 */
using System.ComponentModel;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Incident
{
    [Preserve(AllMembers = true)]
    public enum IncidentStatus
    {
        [Description("Open")]
        Open,
        [Description("Closed")]
        Closed
    }
}
