/*
 * Asks to join the named group, carrying the inherited base message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
    public class JoinGroupArgs : CaptinMessageArgsBase
    {
        public string GroupName { get; set; }
    }
}
