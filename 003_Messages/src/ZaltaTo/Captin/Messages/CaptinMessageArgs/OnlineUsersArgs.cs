/*
 * Lists online users as UserJoinedArgs entries on top of the base message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System.Collections.Generic;

    public class OnlineUsersArgs : CaptinMessageArgsBase
    {
        public OnlineUsersArgs()
        {
            // Starts empty, so a fresh instance reports no online users rather than a null list.
            this.OnlineUsers = new List<UserJoinedArgs>();
        }
        public List<UserJoinedArgs> OnlineUsers { get; set; }
    }
}
