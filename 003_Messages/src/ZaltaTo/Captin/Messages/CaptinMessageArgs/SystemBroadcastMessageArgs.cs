/*
 * A broadcast from the system using only the inherited base message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
    public class SystemBroadcastMessageArgs : CaptinMessageArgsBase
    {
    }
}
