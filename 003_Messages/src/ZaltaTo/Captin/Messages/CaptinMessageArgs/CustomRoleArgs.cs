/*
 * Links an agent, agency and role; CreatorId is nullable, so it may be absent.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class CustomRoleArgs
    {

        public Guid AgentId { get; set; }
        public Guid AgencyId { get; set; }
        public Guid RoleId { get; set; }
        public Guid? CreatorId { get; set; }
    }
}
