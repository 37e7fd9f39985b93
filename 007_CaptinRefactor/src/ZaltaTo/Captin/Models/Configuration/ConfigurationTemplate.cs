/*
 * Holds a configuration template for an incident type: its name, incident commanders, lead
 * coordinators, agency teams, tiered templates and agency id. Every settable property calls
 * OnPropertyChanged. Teams, ICs and ILCs are display strings rebuilt on each read from
 * AgencyTeams, IncidentCommanders and LeadCoordinators. Those collections must therefore stay
 * non-null, and the constructor starts all four collections empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Captin.Infrastructure;
using Captin.Infrastructure.Repositories.Incident;
using Captin.Infrastructure.Services.File;
using Captin.Infrastructure.Services.WorkRequest;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Incident;
using ZaltaTo.Captin.Models.Team;

namespace ZaltaTo.Captin.Models.Configuration
{
    public class ConfigurationTemplate : BaseModel
    {
        #region Variables 
        private IncidentType incidentType;
        private string templateName;
        private ObservableCollection<Agent> incidentCommanders;
        private ObservableCollection<Agent> leadCoordinators;
        private ObservableCollection<AgencyTeam> agencyTeams;
        private string teams;
        private string ics;
        private string ilcs;
        #endregion
        #region properties 
        public IncidentType IncidentType
        {
            get => incidentType;
            set
            {
                incidentType = value;
                OnPropertyChanged(nameof(IncidentType));
            }
        }

        public string TemplateName
        {
            get => templateName;
            set
            {
                templateName = value;
                OnPropertyChanged(nameof(TemplateName));
            }
        }

        public ObservableCollection<Agent> IncidentCommanders
        {
            get => incidentCommanders;
            set
            {
                incidentCommanders = value;
                OnPropertyChanged(nameof(IncidentCommanders));
            }
        }
        public virtual ObservableCollection<Agent> LeadCoordinators
        {
            get => leadCoordinators;
            set
            {
                leadCoordinators = value;
                OnPropertyChanged(nameof(LeadCoordinators));
            }
        }
        public ObservableCollection<AgencyTeam> AgencyTeams
        {
            get => agencyTeams;
            set
            {
                agencyTeams = value;
                OnPropertyChanged(nameof(AgencyTeams));
            }
        }
        /// <summary>
        /// Collects the AgencyTeamName of each non-null team whose name is non-empty, in collection
        /// order, and joins them with ", ". If nothing is collected, it returns an empty string.
        /// For example, teams named "Alpha-North", "" and "Bravo" give "Alpha-North, Bravo". A
        /// value assigned through the setter is stored in teams and raises the notification, but
        /// the getter never reads it.
        /// </summary>
        public string Teams
        {
            get
            {
                var resultList = new List<string>();
                foreach (var team in AgencyTeams)
                {
                    if (team != null && !String.IsNullOrEmpty(team.AgencyTeamName))
                    {
                        resultList.Add(team.AgencyTeamName);
                    }

                }

                if (resultList.Any())
                {
                    return String.Join(", ", resultList);

                }

                return String.Empty;
            }
            set
            {
                teams = value;
                OnPropertyChanged(nameof(Teams));
            }
        }
        /// <summary>
        /// Follows the same pattern as Teams, but over IncidentCommanders and using each agent's
        /// FullName. Null agents and empty names are skipped, and the rest are joined with ", ".
        /// With no usable names it returns an empty string. The setter stores into ics, which the
        /// getter does not read.
        /// </summary>
        public string ICs
        {
            get
            {
                var resultList = new List<string>();
                foreach (var agent in IncidentCommanders)
                {
                    if (agent != null && !String.IsNullOrEmpty(agent.FullName))
                    {
                        resultList.Add(agent.FullName);
                    }
                }
                if (resultList.Any())
                {
                    return String.Join(", ", resultList);
                }

                return String.Empty;
            }
            set
            {
                ics = value;
                OnPropertyChanged(nameof(ICs));
            }
        }
        /// <summary>
        /// Follows the same pattern as ICs, but over LeadCoordinators. Because LeadCoordinators is
        /// virtual, a derived class that overrides it changes which agents are listed here.
        /// </summary>
        public string ILCs
        {
            get
            {
                var resultList = new List<string>();
                foreach (var agent in LeadCoordinators)
                {
                    if (agent != null && !String.IsNullOrEmpty(agent.FullName))
                    {
                        resultList.Add(agent.FullName);
                    }
                }
                if (resultList.Any())
                {
                    return String.Join(", ", resultList);
                }

                return String.Empty;
            }
            set
            {
                ilcs = value;
                OnPropertyChanged(nameof(ILCs));
            }
        }
        public Guid AgencyId { get; set; }

        private ObservableCollection<TieredIncidentTemplate> tieredTemplates;

        /// <summary>
        /// Holds the TieredIncidentTemplate tiers of this configuration, and notifies when the
        /// collection is replaced.
        /// </summary>
        public ObservableCollection<TieredIncidentTemplate> TieredTemplates
        {
            get => tieredTemplates;
            set
            {
                tieredTemplates = value;
                OnPropertyChanged(nameof(TieredTemplates));
            }
        }


        #endregion

        #region constructor
        /// <summary>
        /// All four collections are created here because the Teams, ICs and ILCs getters enumerate
        /// them without null checks. Assigning null to any of them through its setter would make
        /// the matching getter throw.
        /// </summary>
        public ConfigurationTemplate()
        {
            AgencyTeams = new ObservableCollection<AgencyTeam>();
            IncidentCommanders = new ObservableCollection<Agent>();
            LeadCoordinators = new ObservableCollection<Agent>();
            TieredTemplates = new ObservableCollection<TieredIncidentTemplate>();
        }
        #endregion
    }
}
