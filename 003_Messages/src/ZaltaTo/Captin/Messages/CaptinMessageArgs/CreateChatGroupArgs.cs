/*
 * Names a new chat group and its image, on the base message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
    public class CreateChatGroupArgs : CaptinMessageArgsBase
    {
        public string GroupName { get; set; }
        public string GroupImage { get; set; }
    }
}
