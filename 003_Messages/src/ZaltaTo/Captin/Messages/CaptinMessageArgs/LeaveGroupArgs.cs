/*
 * Asks to leave the named group, carrying the inherited base message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
    public class LeaveGroupArgs : CaptinMessageArgsBase
    {
        public string GroupName { get; set; }
    }
}
