/*
 * Holds a team within an agency, with its agents and investigative teams, plus two display
 * strings. AgencyTeamName joins the team name with the agency name, and Officers joins the agents'
 * names. Both are rebuilt on every read from the current TeamName, Agency and Agents. TeamName,
 * Agency, Agents and Officers call OnPropertyChanged when set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using ZaltaTo.Captin.Models.Agency;

using ZaltaTo.Captin.Models.Team;

namespace ZaltaTo.Captin.Models.Configuration
{
    public class AgencyTeam : BaseModel
    {
        #region variables
        private string teamName;
        private List<Agent> agents;
        private Agency.Agency agency;
        private string officers;
        #endregion

        #region properties
        public string TeamName
        {
            get => teamName;
            set
            {
                teamName = value;
                GetAgencyandTeamName();
                OnPropertyChanged(nameof(TeamName));
            }
        }

		public Agency.Agency Agency
        {
			get => agency;
			set
			{
				agency = value;
				GetAgencyandTeamName();
				OnPropertyChanged(nameof(Agency));
			}
		}

		public Guid AgencyId { get; set; }
        public bool IsDeleted { get; set; }

        public List<Agent> Agents
        {
            get => agents;
            set
            {
                agents = value;
                OnPropertyChanged(nameof(Agents));
            }
        }
        public ObservableCollection<InvestigativeTeam> InvestigativeTeams { get; set; }
        
        public string AgencyTeamName => GetAgencyandTeamName();

		/// <summary>
		/// Starts from TeamName and appends "-" plus the agency name only when an agency is set and
		/// its Name is non-empty. For example, TeamName "Alpha" with agency "North" gives
		/// "Alpha-North", and with no agency it gives "Alpha". A null TeamName with agency "North"
		/// gives "-North", because C# treats the null as empty when concatenating.
		/// </summary>
		private string GetAgencyandTeamName() {
			var agencyTeamName = TeamName;
			if (Agency != null) {
				if (!String.IsNullOrEmpty (Agency.Name)) {
					agencyTeamName += "-" + Agency.Name;
				}
			}
			return agencyTeamName;
		}

		/// <summary>
		/// The getter rebuilds the text from Agents on each read. Null members are skipped and the
		/// names are joined with ", ", so two agents give "Ann, Bob", and no non-null members give
		/// an empty string. Agents must not be null, since it is enumerated; the constructor sets
		/// it to an empty list. A value passed to the setter is kept in officers, which the getter
		/// does not read.
		/// </summary>
		public string Officers
        {
            get
            {
                var tempTeams = Agents;
                var resultList = new List<string>();
                foreach (var member in tempTeams)
                {
                    if (member != null)
                    {
                        resultList.Add(member.Name);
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
                officers = value;
                OnPropertyChanged(nameof(Officers));
            }
        }
        #endregion

        #region constructor
        public AgencyTeam()
        {
            InvestigativeTeams = new ObservableCollection<InvestigativeTeam>();
			Agents = new List<Agent>();
        }
        #endregion
    }
}
