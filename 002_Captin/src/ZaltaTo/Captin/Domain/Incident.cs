/*
 * Models an incident as a domain entity that is also mapped for persistence. It holds descriptive
 * fields, a command HQ address and position, officer-welfare timing, and navigation collections
 * for agencies, scenes, teams, leads, tips and tracking. CreateNew builds a top-tier incident from
 * a host agency and an optional brief. Most setters return this, so calls can be chained. The Add,
 * Activate and Create methods mostly check Contains before adding, so repeating them leaves the
 * collections unchanged. Exceptions are CreateInvestigativeLead and OpenCrimeScene, which add on
 * every call, and CreateInvestigativeTeam, which dedupes by Descriptor instead.
 */
using ZaltaTo.Captin.Domain.Maps;
using ZaltaTo.Captin.Domain.Notification;
using ZaltaTo.Captin.Domain.OfficerWelfare;
using ZaltaTo.Captin.Infrastructure.Geospatial;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using ZaltaTo.Captin.Models.ActivityLog;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Brief;
using ZaltaTo.Captin.Models.Configuration;
using ZaltaTo.Captin.Models.CrimeScene;
using ZaltaTo.Captin.Models.Evidence;
using ZaltaTo.Captin.Models.Location;

namespace ZaltaTo.Captin.Domain
{
    public class Incident : BaseEntity<Guid>
    {
        /// <summary>
        /// Gives every navigation collection except IncidentRoles an empty list, so Contains and
        /// Add work on an unsaved instance. CreationTimeUTC and ClosedTimeUTC both start at the
        /// same captured instant.
        /// </summary>
        public Incident()
        {
            var now = System.DateTime.UtcNow;
            this.ActivatedAgents = new List<Agent>();
            this.ActivatedTeams = new List<AgencyTeam>();
            this.Agencies = new List<Agency>();
            this.CreationTimeUTC = now;
            this.ClosedTimeUTC = now;
            this.CrimeScenes = new List<CrimeScene>();
            this.DigitalBriefing = new Brief();
            this.InvestigativeLeads = new List<InvestigativeLead>();
            this.InvestigativeTeams = new List<InvestigativeTeam>();
            this.Tasks = new List<TaskItem>();
            this.TrackingGroups = new List<TrackingGroup>();
            this.TrackingObjects = new List<TrackingObject>();
            this.Notifications = new List<Captin.Domain.Notification.Notification>();
            this.OfficerWelfareChecks = new List<OfficerWelfareCheck>();
            this.EvidenceItems = new List<EvidenceItem>();
            this.Tips = new List<Tip>();
            this.TieredTemplates = new List<TieredIncidentTemplate>();
            this.MappedAreas = new List<MapArea>();

            // Reads the clock again instead of reusing now, so CreatedDateTime can differ from
            // CreationTimeUTC by a few ticks.
            this.CreatedDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// The database assigns this numeric key on insert. On a fresh instance it is 0, and it is
        /// separate from the Guid Id.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long IncidentId { get; set; }

        public string CommonName { get; set; }

        public string Description { get; set; }

        public IncidentPriority Priority { get; set; }

        public DateTime CreationTimeUTC { get; set; }

        public DateTime ClosedTimeUTC { get; set; }

        /// <summary>
        /// HQ location description.
        /// </summary>
        public string CommandHQ { get; set; }

        public string CommandHQStreetAddress { get; set; }
        public string CommandHQCity { get; set; }
        public string CommandHQState { get; set; }
        public string CommandHQZip { get; set; }
        public string CommandHQCounty { get; set; }
        public TimeSpan? OfficerWelfareCheckIntervalTime { get; set; }
        public DateTime? OfficerWelfareCheckInitiatedTime { get; set; }
        public DateTime? OfficerWelfareCheckTriggeredTime { get; set; }
        public bool IsStartOfficerWelfareCheck { get; set; }

        /// <summary>
        /// Location of HQ.
        /// </summary>
        public GeoPosition CommandHQGeoPosition { get; set; }

        /// <summary>
        /// Digital brief; generally single html page with occasional referenced resources (audio, image) as part
        /// of content. Can be printed.
        /// </summary>
        public Brief DigitalBriefing { get; set; }

        /// <summary>
        /// The agency to which "the buck stops", comment: this is a navigation helper to the agency referred to in the
        /// Agencies collection navigator
        /// </summary>
        public virtual Agency HostAgency { get; set; }

        public string TiplineOperatorInstructions { get; set; }

        public string TiplineOperatorMarqueeText { get; set; }

        /// <summary>
        /// Resources from participating agencies.
        /// </summary>
        public virtual ICollection<Agent> ActivatedAgents { get; set; }

        public virtual ICollection<AgencyTeam> ActivatedTeams { get; set; }

        /// <summary>
        /// All participating agencies, whether host, responder, mutual-aid.
        /// </summary>
        public virtual ICollection<Agency> Agencies { get; set; }

        public virtual ICollection<CrimeScene> CrimeScenes { get; set; }

        public virtual ICollection<EvidenceItem> EvidenceItems { get; set; }

        public virtual ICollection<InvestigativeLead> InvestigativeLeads { get; set; }

        public virtual ICollection<InvestigativeTeam> InvestigativeTeams { get; set; }

        public virtual ICollection<TaskItem> Tasks { get; set; }

        public virtual ICollection<Tip> Tips { get; set; }

        public virtual ICollection<TrackingGroup> TrackingGroups { get; set; }

        public virtual ICollection<TrackingObject> TrackingObjects { get; set; }

        public virtual ICollection<Captin.Domain.Notification.Notification> Notifications { get; set; }

        public virtual ICollection<OfficerWelfareCheck> OfficerWelfareChecks { get; set; }

        /// <summary>
        /// The constructor leaves this collection null. On an incident that was not loaded from
        /// storage, assign it before adding roles.
        /// </summary>
        public virtual ICollection<IncidentRole> IncidentRoles { get; set; }

        public virtual ICollection<TieredIncidentTemplate> TieredTemplates { get; set; }

        /// <summary>
        /// CreateNew sets this to 0, which it treats as the top tier.
        /// </summary>
        public Int16 TierLevel { get; set; }

        public virtual ICollection<MapArea> MappedAreas { get; set; }

        /// <summary>
        /// Create start-up incident object, encapsulates a "creation memento"
        /// </summary>
        public static Incident CreateNew(Agent agent, Agency agency, string incidentName, string description,
            IncidentPriority priority, Brief brief)
        {
            // CreateNew makes a new Guid and copies the host agency's name, address parts and
            // GeoPosition into the HQ fields. agent and agency must not be null because both are
            // dereferenced. A non-null brief is copied through Brief.CreateNew, and its
            // DigitalArtifacts must not be null because ToList is called on it. A null brief sets
            // DigitalBriefing to null, replacing the empty Brief the constructor made.
            var now = System.DateTime.UtcNow;

            var newIncident =
            new Incident()
            {
                Id = Guid.NewGuid(),
                CommonName = incidentName,
                Description = description,
                Priority = priority,
                HostAgency = agency,
                CommandHQ = agency.Name,
                CommandHQCity = agency.City,
                CommandHQStreetAddress = agency.StreetAddress,
                CommandHQState = agency.State,
                CommandHQZip = agency.Zip,
                CommandHQCounty = agency.County,
                CreationTimeUTC = now,
                CommandHQGeoPosition = agency.GeoPosition,
                DigitalBriefing = brief != null
                    ? Brief.CreateNew(agent, incidentName, brief.Content, brief.DigitalArtifacts.ToList(), brief.Priority)
                    : null,
                CreatorAgentId = agent.Id,
                // top most tier level of incident
                TierLevel = 0
            };
                return newIncident;
        }

        /// <summary>
        /// prefer strict hold on chaining, 'with'-ing params
        /// </summary>
        public Incident SetHostAgency(Agency hostAgency)
        {
            // Sets only HostAgency. The Agencies collection is untouched, so call ActivateAgency
            // as well if the host must appear there.
            this.HostAgency = hostAgency;
            return this;
        }

        /// <summary>
        /// tabling before venturing into ..
        /// </summary>
        public Incident SetCommandHeadquarters(string hqName, string hqStreetAddress, string hqCity, string hqState,
            string hqZip, string hqCounty, double latitude = default(double), double longitude = default(double))
        {
            // Overwrites all six HQ text fields as given, nulls included. The coordinate
            // parameters default to 0.
            this.CommandHQ = hqName;
            this.CommandHQStreetAddress = hqStreetAddress;
            this.CommandHQCity = hqCity;
            this.CommandHQState = hqState;
            this.CommandHQZip = hqZip;
            this.CommandHQCounty = hqCounty;

            if (latitude != default(double) && latitude != default(double))
            {
                this.SetCommandHeadquartersLocation(latitude, longitude);
            }

            return this;
        }

        /// <summary>
        /// ..would go there
        /// </summary>
        public Incident SetCommandHeadquartersLocation(double latitude, double longitude)
        {
            // Replaces CommandHQGeoPosition with a new GeoPosition on every call, instead of
            // changing the existing one.
            this.CommandHQGeoPosition = new GeoPosition(latitude, longitude);
            return this;
        }

        public Incident AddTip(Tip tip)
        {
            // Stamps the tip's IncidentId with this incident's Id only when the tip is newly
            // added. Passing the same tip a second time changes nothing and still returns this.
            if (!this.Tips.Contains(tip))
            {
                tip.IncidentId = Id;
                this.Tips.Add(tip);
            }
            return this;
        }

        public void ActivateAgency(Agency agency)
        {
            // Idempotent: activating an agency that is already present is a no-op.
            if (!Agencies.Contains(agency))
            {
                Agencies.Add(agency);
            }
        }

        public void DeactivateAgency(Agency agency, string resolution)
        {
            // An agency that is not in Agencies is ignored and nothing is thrown.
            if (Agencies.Contains(agency))
            {
                Agencies.Remove(agency);
            }
        }

        public CrimeScene OpenCrimeScene(Agent agent, string description, string narrative, string streetAddress, string city, string state, string zip, string county, double latitude, double longitude, double radius)
        {
            // The scene is linked back through Incident = this, appended to CrimeScenes on every
            // call with no duplicate check, and returned. CreatedUTC and ClosedUTC get the same
            // instant until CloseCrimeScene overwrites ClosedUTC.
            var now = System.DateTime.UtcNow;

            var crimeScene = new CrimeScene
            {
                Id = Guid.NewGuid(),
                CreatedUTC = now,
                ClosedUTC = now,
                Description = description,
                EstablishingAgent = agent,
                Incident = this,
                StreetAddress = streetAddress,
                City = city,
                State = state,
                Zip = zip,
                County = county,
                Location = new GeoPosition(latitude, longitude),
                RadiusInMeters = radius,
                Narrative = narrative,
                PresenceLog = new List<CheckInOut>()
            };
            CrimeScenes.Add(crimeScene);
            return crimeScene;
        }

        public CrimeScene CloseCrimeScene(Agent agent, CrimeScene crimeScene, string closeComments)
        {
            // Stamps whatever scene is passed in place with the current time, the closing agent
            // and the comments. The scene stays in CrimeScenes.
            crimeScene.ClosedUTC = System.DateTime.UtcNow;
            crimeScene.ClosingAgent = agent;
            crimeScene.ClosingComments = closeComments;
            return crimeScene;
        }

        public InvestigativeTeam CreateInvestigativeTeam(InvestigativeTeam investigativeTeam)
        {
            // Builds a fresh team with a new Id before the duplicate check, copying the argument's
            // Descriptor and Agents. The argument itself is never stored, and its Agents must not
            // be null because ToList is called on it.
            var newInvestigativeTeam = InvestigativeTeam.CreateNew(investigativeTeam.Descriptor, investigativeTeam.Agents.ToList());
            // The duplicate test is exact, case-sensitive string equality. For example, "Unit 1"
            // and "unit 1" can both exist, while a second "Unit 1" is rejected.
            var matchingTeam =
                InvestigativeTeams.Any(x => x.Descriptor == investigativeTeam.Descriptor);

            // A null return means a team with that Descriptor already exists, and callers must
            // handle it.
            if (!matchingTeam)
            {
                InvestigativeTeams.Add(newInvestigativeTeam);
                return newInvestigativeTeam;
            }
            else
            { return null; }
        }

        public void DisbandInvestigativeTeam(InvestigativeTeam team)
        {
            // Disband clears the team's agents before the team leaves the collection. A team that
            // is not in InvestigativeTeams keeps its agents untouched.
            if (InvestigativeTeams.Contains(team))
            {
                team.Disband();                
                InvestigativeTeams.Remove(team);
            }
        }

        public InvestigativeLead CreateInvestigativeLead(InvestigativeLead lead, Agency agency, Agent eventReviewer)
        {
            // InvestigativeLead.CreateNew copies the input lead's Id and scalar fields and sets
            // the agency and event reviewer. It does not copy collections such as narratives,
            // categories and tips. agency must not be null because its Id is read. The result is
            // added on every call without a duplicate check.
            var investigativeLead = InvestigativeLead.CreateNew(lead, agency, eventReviewer);

            InvestigativeLeads.Add(investigativeLead);
            return investigativeLead;
        }
    }
}
