/*
 * Holds a named template bundling agencies and agency teams, which incidents collect in
 * TieredTemplates. The constructor assigns a new Id and empty collections, so agencies and teams
 * can be added straight away.
 */
using System;
using System.Collections.Generic;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Configuration;

namespace ZaltaTo.Captin.Domain
{
    public class TieredIncidentTemplate : BaseEntity<Guid>
    {
        public TieredIncidentTemplate()
        {
            this.Id = Guid.NewGuid();
            CreatedDateTime = DateTime.UtcNow;
            Agencies = new List<Agency>();
            AgenciesTeams = new List<AgencyTeam>();
        }

        public string TemplateName { get; set; }
        public virtual ICollection<Agency> Agencies { get; set; }
        public virtual ICollection<AgencyTeam> AgenciesTeams { get; set; }
    }
}
