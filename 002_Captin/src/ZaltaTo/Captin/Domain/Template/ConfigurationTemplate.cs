/*
 * Named incident setup owned by one agency, giving an incident type plus agency teams, incident
 * commanders, lead coordinators and tiered templates.
 */
namespace ZaltaTo.Captin.Domain.Template
{
    using System;
    using System.Collections.Generic;
    using ZaltaTo.Captin.Models.Agency;
    using ZaltaTo.Captin.Models.Configuration;

    public class ConfigurationTemplate : BaseEntity<Guid>
    {
        /// <summary>
        /// All four collections start empty so a new template can be filled without null checks;
        /// IncidentType defaults to Live, its zero value.
        /// </summary>
        public ConfigurationTemplate()
        {
            this.CreatedDateTime = DateTime.UtcNow;
            this.AgencyTeams = new List<AgencyTeam>();
            this.IncidentCommanders = new List<Agent>();
            this.LeadCoordinators = new List<Agent>();
            this.TieredTemplates = new List<TieredIncidentTemplate>();
        }

        public IncidentType IncidentType { get; set; }

        public string TemplateName { get; set; }

        public virtual Agency Agency { get; set; }

        public Guid AgencyId { get; set; }

        public virtual ICollection<AgencyTeam> AgencyTeams { get; set; }

        public virtual ICollection<Agent> IncidentCommanders { get; set; }

        public virtual ICollection<Agent> LeadCoordinators { get; set; }

        public virtual ICollection<TieredIncidentTemplate> TieredTemplates { get; set; }
    }
}
