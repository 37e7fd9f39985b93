/*
 * Links an agent by Id to an incident with a single Role value.
 */
using System;

namespace ZaltaTo.Captin.Domain
{
    public class IncidentRole : BaseEntity<Guid>
    {
        public Incident Incident { get; set; }

        public Guid IncidentId { get; set; }

        public Guid AgentId { get; set; }

        public Role Role { get; set; }
    }
}
