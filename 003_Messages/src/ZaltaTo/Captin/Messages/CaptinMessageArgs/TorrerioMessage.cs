/*
 * Acknowledges an incident using only the inherited base message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
    public class TorrerioIncidentAcknowledgementArgs : CaptinMessageArgsBase
    {
    }
}
