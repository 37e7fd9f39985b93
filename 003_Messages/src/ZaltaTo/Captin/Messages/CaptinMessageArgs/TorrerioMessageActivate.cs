/*
 * Activates an incident with a decimal position, unlike the double coordinates in LocationArgs.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
    public class TorrerioIncidentActivationArgs : CaptinMessageArgsBase
    {
        public decimal Latitude { get; set; }

        public decimal Longitude { get; set; }
    }
}
