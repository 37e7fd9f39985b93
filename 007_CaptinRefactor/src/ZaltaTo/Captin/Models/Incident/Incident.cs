/*
 * Holds one incident's state for data binding: name, description, status, priority, timestamps,
 * officer welfare check timing, the command post's address and position, the host agency, agents,
 * teams, leads, templates and tipline operator text. Properties with a backing field call the
 * inherited OnPropertyChanged so that bound views refresh. Auto-properties raise no event, so
 * later changes to them are not pushed to views. The constructor fills the host agency, the
 * command post position and three of the collections, while the briefing, teams and leads stay
 * null until assigned.
 */
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZaltaTo.Captin.Models.Incident
{
	/// <summary>
	/// Preserve with AllMembers keeps every member through platform linking, so members reached
	/// only through binding or serialization still exist at run time.
	/// </summary>
	[Xamarin.Forms.Internals.Preserve(AllMembers = true)]
	public class Incident : BaseModel
	{
		/// <summary>
		/// Gives the agency, the position and FieldOfficers, ActivatedAgents and TieredTemplates
		/// non-null empty values, so callers can add to these without null checks. ActivatedTeams,
		/// InvestigativeTeams, InvestigativeLeads and DigitalBriefing get no instance here.
		/// </summary>
		public Incident()
		{
			HostAgency = new Agency.Agency();
			CommandHQGeoPosition = new Location.GeoPosition();
			FieldOfficers = new ObservableCollection<ZaltaTo.Captin.Models.Agency.Agent>();
			ActivatedAgents = new ObservableCollection<ZaltaTo.Captin.Models.Agency.Agent>();
			TieredTemplates = new ObservableCollection<TieredIncidentTemplate>();
		}

		public ObservableCollection<ZaltaTo.Captin.Models.Agency.Agent> FieldOfficers { get; set; } = new ObservableCollection<Models.Agency.Agent>();
        public long IncidentId { get; set; }

		private string commonName;

		public string CommonName
		{
			get
			{
				return commonName;
			}

			set
			{
				// Each notifying setter stores the value and then calls OnPropertyChanged
				// unconditionally, even when the value is unchanged. The string passed must match
				// the property name exactly, or bound views wait for a name that is never raised.
				commonName = value;
				OnPropertyChanged("CommonName");
			}
		}

		private string description;

		public string Description
		{
			get
			{
				return description;
			}

			set
			{
				description = value;
				OnPropertyChanged("Description");
			}
		}

		private string incidentStatus;
		public string IncidentStatus
		{
			get
			{
				return incidentStatus;
			}

			set
			{
				incidentStatus = value;
				OnPropertyChanged("IncidentStatus");
			}
		}

		private IncidentPriority priority;

		public IncidentPriority Priority
		{
			get
			{
				return priority;
			}
			set
			{
				priority = value;
				OnPropertyChanged("Priority");
			}
		}

        private string lastUpdated;

        public string LastUpdated
        {
            get
            {
                return lastUpdated;
            }

            set
            {
                // LastUpdated and IncidentCreated are plain strings, so no date parsing or time
                // zone conversion happens here; the text assigned is the text read back.
                lastUpdated = value;
                OnPropertyChanged("LastUpdated");
            }
        }

        private string incidentCreated;

        public string IncidentCreated
        {
            get
            {
                return incidentCreated;
            }

            set
            {
                incidentCreated = value;
                OnPropertyChanged("IncidentCreated");
            }
        }

        private TimeSpan? officerWelfareCheckIntervalTime;

		public TimeSpan? OfficerWelfareCheckIntervalTime
		{
			get
			{
				return officerWelfareCheckIntervalTime;
			}
			set
			{
				officerWelfareCheckIntervalTime = value;
				OnPropertyChanged("OfficerWelfareCheckIntervalTime");
			}
		}

		private DateTime? officerWelfareCheckInitiatedTime;

		public DateTime? OfficerWelfareCheckInitiatedTime
		{
			get
			{
				return officerWelfareCheckInitiatedTime;
			}
			set
			{
				officerWelfareCheckInitiatedTime = value;
				OnPropertyChanged("OfficerWelfareCheckInitiatedTime");
			}
		}

		private DateTime? officerWelfareCheckTriggeredTime;

		public DateTime? OfficerWelfareCheckTriggeredTime
		{
			get
			{
				return officerWelfareCheckTriggeredTime;
			}
			set
			{
				officerWelfareCheckTriggeredTime = value;
				OnPropertyChanged("OfficerWelfareCheckTriggeredTime");
			}
		}

		private bool isStartOfficerWelfareCheck;

		public bool IsStartOfficerWelfareCheck
		{
			get
			{
				return isStartOfficerWelfareCheck;
			}
			set
			{
				isStartOfficerWelfareCheck = value;
				OnPropertyChanged("IsStartOfficerWelfareCheck");
			}
		}

		/// <summary>
		/// These are non-nullable, so an incident that was never closed reports DateTime.MinValue
		/// for ClosedTimeUTC until a value is assigned.
		/// </summary>
		public DateTime CreationTimeUTC { get; set; }
		public DateTime ClosedTimeUTC { get; set; }


		public string CommandHQ { get; set; }

		public string CommandHQStreetAddress { get; set; }

		public string CommandHQCity { get; set; }

		public string CommandHQState { get; set; }

		public string CommandHQZip { get; set; }

		public string CommandHQCounty { get; set; }

		public Location.GeoPosition CommandHQGeoPosition { get; set; }

		public Brief.Brief DigitalBriefing { get; set; }

		public Agency.Agency HostAgency { get; set; }

		public ObservableCollection<Agency.Agent> ActivatedAgents { get; set; }

		public ObservableCollection<Configuration.AgencyTeam> ActivatedTeams { get; set; }

		public ObservableCollection<Team.InvestigativeTeam> InvestigativeTeams { get; set; }

		public ObservableCollection<global::Models.Lead.InvestigativeLead> InvestigativeLeads { get; set; }

		public ObservableCollection<TieredIncidentTemplate> TieredTemplates { get; set; }

		public short TierLevel { get; set; }

		private string tiplineOperatorInstructions;

		public string TiplineOperatorInstructions
		{
			get { return tiplineOperatorInstructions; }
			set { tiplineOperatorInstructions = value; OnPropertyChanged("TiplineOperatorInstructions"); }
		}

		private string tiplineOperatorMarqueeText;

		public string TiplineOperatorMarqueeText
		{
			get { return tiplineOperatorMarqueeText; }
			set { tiplineOperatorMarqueeText = value; OnPropertyChanged("TiplineOperatorMarqueeText"); }
		}
	}
}
