/*
 * Adds no fields; a heartbeat carries only the inherited base message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
    public class HeartbeatArgs : CaptinMessageArgsBase
    {
    }
}
