/*
 * Changes a chat group's name or image, identified by Id; not base-derived, so that Id is not
 * generated.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class UpdateChatGroupArgs
    {
        public Guid Id { get; set; }
        public string GroupName { get; set; }
        public string GroupImage { get; set; }
    }
}
