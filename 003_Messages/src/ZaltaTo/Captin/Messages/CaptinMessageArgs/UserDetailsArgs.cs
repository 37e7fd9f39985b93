/*
 * Profile details for one agent: name, email, phone and profile image path, all as strings.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class UserDetailsArgs
    {
        public Guid AgentId { get; set; }
        public string Name { get; set; }
        public string EmailId { get; set; }
        public string ProfileImagePath { get; set; }
        public string Phone { get; set; }
    }
}
