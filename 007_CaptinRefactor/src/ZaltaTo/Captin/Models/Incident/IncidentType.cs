/*
 * Marks an incident as Live (zero) or Training (one), each with a matching Description.
 */
using System.ComponentModel;

namespace ZaltaTo.Captin.Models.Incident
{
    public enum IncidentType
    {
        [Description("Live")]
        Live,
        [Description("Training")]
        Training,
    }
}
