/*
 * An incident alert naming the agency and the incident type as text.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
    public class TorrerioIncidentAlertArgs : CaptinMessageArgsBase
    {
        public string AgencyName { get; set; }
        public string IncidentType { get; set; }
    }
}
