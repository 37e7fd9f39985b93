// Stand-in for the Captin server (not in this repository): the in-memory store, loaded from seed.json at start.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Models.Brief;
using Models.Lead;
using Newtonsoft.Json;
using RoleManager = ZaltaTo.Captin.Domain.RoleManager;
using DomainRole = ZaltaTo.Captin.Domain.Role;
using ZaltaTo.Captin.Domain.Permissions;
using ZaltaTo.Captin.Infrastructure.Data;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Brief;
using ZaltaTo.Captin.Models.Chat;
using ZaltaTo.Captin.Models.Evidence;
using ZaltaTo.Captin.Models.Feedback;
using ZaltaTo.Captin.Models.GroupChat;
using ZaltaTo.Captin.Models.Lead;
using ZaltaTo.Captin.Models.MapAreas;
using ZaltaTo.Captin.Models.Message;
using ZaltaTo.Captin.Models.Notifications;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using ZaltaTo.Captin.Models.Team;
using ModelRole = ZaltaTo.Captin.Models.Permissions.Role;

namespace CaptinServer
{
    /// <summary>What the server keeps about an officer besides the app's Agent model.</summary>
    public class Officer
    {
        public Agent Agent { get; set; }
        public string Password { get; set; }
        public List<string> Roles { get; set; } = new List<string>();
        public bool IsDeleted { get; set; }
        public bool OnDuty { get; set; }
        public DateTime CheckInTime { get; set; }
        public DateTime CheckOutTime { get; set; }
        public string OffDutyReason { get; set; }
    }

    public class Incident
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid AgencyId { get; set; }
        public bool IsClosed { get; set; }
        public List<Guid> OfficerIds { get; set; } = new List<Guid>();
    }

    public class Team
    {
        public Guid Id { get; set; }
        public string Descriptor { get; set; }
        public Guid IncidentId { get; set; }
        public List<Guid> AgentIds { get; set; } = new List<Guid>();
    }

    /// <summary>A lead as stored: the app's model plus the team it is assigned to.</summary>
    public class Lead : InvestigativeLead
    {
        public Guid? TeamId { get; set; }
    }

    /// <summary>A brief as stored: the app's model plus its incident.</summary>
    public class IncidentBrief : Brief
    {
        public Guid IncidentId { get; set; }
    }

    public class SeedOfficer : Agent
    {
        public string Password { get; set; }
        public List<string> Roles { get; set; } = new List<string>();
        public bool OnDuty { get; set; }
    }

    /// <summary>The shape of seed.json.</summary>
    public class Seed
    {
        public Agency Agency { get; set; }
        public List<SeedOfficer> Officers { get; set; } = new List<SeedOfficer>();
        public List<Incident> Incidents { get; set; } = new List<Incident>();
        public List<Team> Teams { get; set; } = new List<Team>();
        public List<Lead> Leads { get; set; } = new List<Lead>();
        public List<IncidentBrief> Briefs { get; set; } = new List<IncidentBrief>();
        public List<MapArea> MapAreas { get; set; } = new List<MapArea>();
        public List<Notification> Notifications { get; set; } = new List<Notification>();
    }

    public class Store
    {
        public List<Agency> Agencies { get; } = new List<Agency>();
        public Dictionary<Guid, Officer> Officers { get; } = new Dictionary<Guid, Officer>();
        public Dictionary<string, Guid> Tokens { get; } = new Dictionary<string, Guid>();
        /// <summary>Open hub connections per officer (JoinHub adds one, a closed connection removes it).</summary>
        public Dictionary<Guid, int> Connections { get; } = new Dictionary<Guid, int>();
        public List<Incident> Incidents { get; } = new List<Incident>();
        public List<Team> Teams { get; } = new List<Team>();
        public List<Lead> Leads { get; } = new List<Lead>();
        public List<LeadReview> LeadReviews { get; } = new List<LeadReview>();
        public List<IncidentBrief> Briefs { get; } = new List<IncidentBrief>();
        public List<MapArea> MapAreas { get; } = new List<MapArea>();
        public List<Notification> Notifications { get; } = new List<Notification>();
        public List<PrivateChatMessage> ChatMessages { get; } = new List<PrivateChatMessage>();
        public HashSet<Guid> UnreadChatMessages { get; } = new HashSet<Guid>();
        public List<PrivateMessage> PrivateMessages { get; } = new List<PrivateMessage>();
        public List<ChatGroup> ChatGroups { get; } = new List<ChatGroup>();
        public List<GroupChatMessage> GroupMessages { get; } = new List<GroupChatMessage>();
        public Dictionary<(Guid Group, Guid Agent), int> UnreadGroupCounts { get; } = new Dictionary<(Guid, Guid), int>();
        public List<EvidenceItem> Evidence { get; } = new List<EvidenceItem>();
        public List<BugReport> BugReports { get; } = new List<BugReport>();
        public List<OfficerWelfareCheck> WelfareChecks { get; } = new List<OfficerWelfareCheck>();

        /// <summary>The default roles of the first commit's RoleManager, every CaptinPermissions name registered in order.</summary>
        public Dictionary<string, DomainRole> Roles { get; } = new Dictionary<string, DomainRole>(StringComparer.OrdinalIgnoreCase);

        public static string DefaultSeedPath()
        {
            var next = Path.Combine(AppContext.BaseDirectory, "seed.json");
            return File.Exists(next) ? next : Path.Combine(Directory.GetCurrentDirectory(), "seed.json");
        }

        public static Store Load(string seedPath)
        {
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
            var store = new Store();
            store.Agencies.Add(seed.Agency);
            var roleManager = new RoleManager();
            foreach (var name in CaptinConstants.CaptinPermissions)
            {
                roleManager.PermissionManager.RegisterPermission(name, Module.Agency);
            }
            foreach (var role in roleManager.GetCaptinDefaultRoles(seed.Agency.Id))
            {
                store.Roles[role.Name] = role;
            }
            foreach (var s in seed.Officers)
            {
                var agent = Json.Clone<Agent>(s);
                agent.AgencyID = seed.Agency.Id;
                agent.Agency = seed.Agency;
                agent.AgentWelfareStatus = OfficerWelfareStatus.None;
                store.Officers[agent.Id] = new Officer { Agent = agent, Password = s.Password, Roles = s.Roles, OnDuty = s.OnDuty };
                store.RefreshRoles(agent.Id);
            }
            store.Incidents.AddRange(seed.Incidents);
            store.Teams.AddRange(seed.Teams);
            store.Leads.AddRange(seed.Leads);
            store.Briefs.AddRange(seed.Briefs);
            store.MapAreas.AddRange(seed.MapAreas);
            store.Notifications.AddRange(seed.Notifications);
            return store;
        }

        public void RefreshRoles(Guid agentId)
        {
            var officer = Officers[agentId];
            officer.Agent.AgentRoles.Clear();
            foreach (var name in officer.Roles.Where(Roles.ContainsKey))
            {
                var role = Roles[name];
                officer.Agent.AgentRoles.Add(new ModelRole { Id = role.Id, Name = role.Name, AgencyId = role.AgencyId, PermissionMask = role.PermissionMask });
            }
            officer.Agent.IsFieldOfficer = HasRole(agentId, CaptinConstants.FieldOfficer);
        }

        // ---- look-ups -----------------------------------------------------------------------------------------

        public Officer FindOfficer(Guid id) =>
            Officers.TryGetValue(id, out var o) && !o.IsDeleted ? o : null;

        public Officer OfficerByEmail(string email) =>
            Officers.Values.FirstOrDefault(o => !o.IsDeleted && string.Equals(o.Agent.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

        public Officer Officer(Guid id) => FindOfficer(id) ?? throw new ApiError(404, "Officer not found.");

        public Agent AgentOf(Guid id) => FindOfficer(id)?.Agent;

        public bool HasRole(Guid agentId, int defaultRole) =>
            FindOfficer(agentId)?.Roles.Contains(CaptinConstants.DefaultRoles[defaultRole], StringComparer.OrdinalIgnoreCase) == true;

        /// <summary>The OR of the masks of the officer's roles.</summary>
        public BitString EffectivePermissions(Guid agentId)
        {
            var mask = BitString.Create(CaptinConstants.CaptinPermissions.Length);
            foreach (var role in Officer(agentId).Agent.AgentRoles)
            {
                mask = mask | role.PermissionMask;
            }
            return mask;
        }

        public bool HasPermission(Guid agentId, int permission)
        {
            var mask = EffectivePermissions(agentId);
            return mask.IsBitSet(0) || mask.IsBitSet(permission);
        }

        public void RequirePermission(Guid agentId, int permission)
        {
            if (!HasPermission(agentId, permission))
            {
                throw new ApiError(403, "You do not have the permission '" + CaptinConstants.CaptinPermissions[permission] + "'.");
            }
        }

        public Incident FindIncident(Guid id) => Incidents.FirstOrDefault(i => i.Id == id);

        public Incident Incident(Guid id) => FindIncident(id) ?? throw new ApiError(404, "Incident not found.");

        /// <summary>The open incident the officer is assigned to, or null.</summary>
        public Incident ActiveIncidentOf(Guid agentId) =>
            Incidents.FirstOrDefault(i => !i.IsClosed && i.OfficerIds.Contains(agentId));

        public IEnumerable<Guid> Commanders(Incident incident) =>
            incident.OfficerIds.Where(id => HasRole(id, CaptinConstants.IncidentCommander));

        public bool IsCoordinator(Guid agentId) =>
            HasRole(agentId, CaptinConstants.IncidentCommander) || HasRole(agentId, CaptinConstants.InvestigativeLeadsCoordinator);

        public Lead Lead(Guid id) =>
            Leads.FirstOrDefault(l => l.Id == id && !l.IsDeleted) ?? throw new ApiError(404, "Lead not found.");

        /// <summary>Commanders and coordinators see every lead of the incident; other officers the leads of their teams.</summary>
        public bool CanSeeLead(Lead lead, Guid agentId)
        {
            var incident = FindIncident(lead.IncidentId);
            if (incident == null || !incident.OfficerIds.Contains(agentId))
            {
                return false;
            }
            return IsCoordinator(agentId) || (lead.TeamId != null && Teams.Any(t => t.Id == lead.TeamId && t.AgentIds.Contains(agentId)));
        }

        /// <summary>The officers told about a change to a lead: its team and the incident's commanders and coordinators.</summary>
        public IEnumerable<Guid> LeadAudience(Lead lead)
        {
            var incident = FindIncident(lead.IncidentId);
            var team = Teams.FirstOrDefault(t => t.Id == lead.TeamId);
            var ids = (team?.AgentIds ?? new List<Guid>()).ToList();
            if (incident != null)
            {
                ids.AddRange(incident.OfficerIds.Where(IsCoordinator));
            }
            return ids.Distinct();
        }

        public ChatGroup GroupByName(string name) =>
            ChatGroups.FirstOrDefault(g => string.Equals(g.GroupName, name?.Trim(), StringComparison.OrdinalIgnoreCase))
            ?? throw new ApiError(404, "Chat group '" + name + "' not found.");

        public ChatGroup Group(Guid id) =>
            ChatGroups.FirstOrDefault(g => g.Id == id) ?? throw new ApiError(404, "Chat group not found.");

        public Notification Notify(Guid agentId, NotificationType type, string title, string description, Guid? incidentId)
        {
            var n = new Notification
            {
                Id = Guid.NewGuid(),
                AgentId = agentId,
                NotificationType = type,
                NotificationName = type.ToString(),
                Title = title,
                Description = description,
                IncidentId = incidentId,
                CreatedDateTime = DateTime.UtcNow,
                // The notification page shows the welfare answer buttons (Yes / Need medical assistance / No) of a visible one.
                IsVisible = type == NotificationType.OfficerWelfareCheckTrigger,
            };
            Notifications.Add(n);
            return n;
        }

        // ---- views: fresh copies of the stored models, with what the app reads filled in ---------------------

        public InvestigativeTeam TeamView(Team team) => new InvestigativeTeam
        {
            Id = team.Id,
            Descriptor = team.Descriptor,
            IncidentId = team.IncidentId,
            Agents = team.AgentIds.Select(AgentOf).Where(a => a != null).ToList(),
        };

        public InvestigativeLead LeadView(Lead lead, bool withNarratives, int skip = 0, int take = 0)
        {
            var view = Json.Clone<InvestigativeLead>(lead);
            view.Agency = Agencies.FirstOrDefault(a => a.Id == lead.AgencyId);
            var team = Teams.FirstOrDefault(t => t.Id == lead.TeamId);
            view.InvestigativeTeam = team == null ? null : TeamView(team);
            view.IsVisible = true;
            view.LeadNarratives = withNarratives ? NarrativesView(lead.LeadNarratives, skip, take) : new ObservableCollection<LeadNarrative>();
            view.EventNarratives = withNarratives ? NarrativesView(lead.EventNarratives, skip, take) : new ObservableCollection<LeadNarrative>();
            view.DispositionNarratives = withNarratives ? NarrativesView(lead.DispositionNarratives, skip, take) : new ObservableCollection<LeadNarrative>();
            return view;
        }

        public ObservableCollection<LeadNarrative> NarrativesView(IEnumerable<LeadNarrative> narratives, int skip, int take) =>
            new ObservableCollection<LeadNarrative>(Page(narratives.OrderByDescending(n => n.TimeStamp), skip, take).Select(NarrativeView));

        public LeadNarrative NarrativeView(LeadNarrative n)
        {
            var view = Json.Clone<LeadNarrative>(n);
            view.Agent = AgentOf(n.AgentId);
            return view;
        }

        public IEnumerable<(Lead Lead, NarrativeType Type, LeadNarrative Narrative)> AllNarratives(Lead lead) =>
            lead.LeadNarratives.Select(n => (lead, NarrativeType.Lead, n))
                .Concat(lead.EventNarratives.Select(n => (lead, NarrativeType.Event, n)))
                .Concat(lead.DispositionNarratives.Select(n => (lead, NarrativeType.Disposition, n)));

        public ChatGroup GroupView(ChatGroup group, Guid userId, int skip, int take)
        {
            var view = new ChatGroup
            {
                Id = group.Id,
                GroupName = group.GroupName,
                GroupImage = group.GroupImage,
                CreatedUTC = group.CreatedUTC,
                CreatedDateTime = group.CreatedDateTime,
                OwnerId = group.OwnerId,
                Owner = AgentOf(group.OwnerId),
                InvestigativeTeamId = group.InvestigativeTeamId,
                Members = new ObservableCollection<Agent>(),
                Messages = new ObservableCollection<GroupChatMessage>(),
                UnreadGroupChatMessages = new ObservableCollection<UnreadGroupChatMessage>(),
            };
            foreach (var member in group.Members)
            {
                var agent = Json.Clone<Agent>(AgentOf(member.Id) ?? member);
                agent.IsGroupAdmin = agent.Id == group.OwnerId;
                view.Members.Add(agent);
            }
            var messages = Page(GroupMessages.Where(m => m.ChatGroupId == group.Id).OrderByDescending(m => m.TimeStamp), skip, take).Reverse();
            foreach (var m in messages)
            {
                view.Messages.Add(m);
            }
            UnreadGroupCounts.TryGetValue((group.Id, userId), out var unread);
            view.UnreadGroupChatMessages.Add(new UnreadGroupChatMessage { Id = Guid.NewGuid(), ChatGroupId = group.Id, RecipientId = userId, UnreadGroupMessageCount = unread });
            return view;
        }

        public static IEnumerable<T> Page<T>(IEnumerable<T> items, int skip, int take)
        {
            items = items.Skip(Math.Max(0, skip));
            return take > 0 ? items.Take(take) : items;
        }
    }

    public static class Json
    {
        public static string Write(object value) => JsonConvert.SerializeObject(value);

        public static T Clone<T>(object value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
    }

    /// <summary>Ends a request with a status code and a JSON string message, as the client reads a non-2xx body.</summary>
    public class ApiError : Exception
    {
        public ApiError(int status, string message) : base(message)
        {
            Status = status;
        }

        public int Status { get; }
    }
}
