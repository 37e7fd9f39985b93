/*
 * One connected user's agent id, email, name, connection id and online flag; OnlineUsersArgs holds
 * a list of these.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class UserJoinedArgs
    {
        public Guid AgentId { get; set; }
        public string Email { get; set; }
        public string Username { get; set; }
        public string ConnectionId { get; set; }
        public bool IsOnline { get; set; }
    }
}
