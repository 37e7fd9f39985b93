// Stand-in for the Captin server (not in this repository): briefs, leads and narratives, teams, evidence, bug reports, map areas and reports.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Models.Brief;
using Models.Lead;
using ZaltaTo.Captin.Infrastructure.Data;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Brief;
using ZaltaTo.Captin.Models.Evidence;
using ZaltaTo.Captin.Models.Feedback;
using ZaltaTo.Captin.Models.GroupChat;
using ZaltaTo.Captin.Models.Lead;
using ZaltaTo.Captin.Models.MapAreas;
using ZaltaTo.Captin.Models.Notifications;

namespace CaptinServer
{
    public static class IncidentRoutes
    {
        public static void Map(WebApplication app)
        {
            CaptinServerApp.Api(app, "GET", "GetBrief", GetBrief);
            CaptinServerApp.Api(app, "GET", "GetBriefById", c => BriefView(c.Store, FindBrief(c.Store, c.QueryId("briefId")), 0, 0, null));
            CaptinServerApp.Api(app, "GET", "GetBriefUpdateById", c =>
                c.Store.Briefs.SelectMany(b => b.BriefUpdates).FirstOrDefault(u => u.Id == c.QueryId("briefUpdateId")) ?? throw new ApiError(404, "Brief update not found."));
            CaptinServerApp.Api(app, "DELETE", "DeleteBrief", DeleteBrief);
            CaptinServerApp.Api(app, "DELETE", "DeleteBriefUpdate", DeleteBriefUpdate);
            // The commander's side (not called by the app): add an update to the incident's brief.
            CaptinServerApp.Api(app, "PUT", "CreateBriefUpdate", CreateBriefUpdate);
            CaptinServerApp.Api(app, "GET", "GetIncidentReport", c => new FileData { Path = c.BaseUrl + "reports/incident/" + c.Store.Incident(c.QueryId("incidentId")).Id + ".txt" });
            CaptinServerApp.Api(app, "GET", "GetLeadDocxPath", c => new FileData { Path = c.BaseUrl + "reports/leads/" + c.Store.Incident(c.QueryId("incidentId")).Id + ".txt" });
            app.MapGet("/reports/{kind}/{id}.txt", (string kind, Guid id, HttpContext http) =>
            {
                var store = http.RequestServices.GetRequiredService<Store>();
                lock (store)
                {
                    return store.FindIncident(id) == null ? Results.NotFound() : Results.Text(Report(store, store.FindIncident(id), kind == "leads"), "text/plain");
                }
            });

            CaptinServerApp.Api(app, "GET", "GetInvestigativeLead", c =>
            {
                var agentId = c.QueryId("agentId");
                var leads = c.Store.Leads.Where(l => !l.IsDeleted && l.IncidentId == c.QueryId("incidentId") && c.Store.CanSeeLead(l, agentId));
                return Store.Page(leads.OrderByDescending(l => l.ReceivedUTC), c.QueryInt("skip"), c.QueryInt("take")).Select(l => c.Store.LeadView(l, false)).ToList();
            });
            CaptinServerApp.Api(app, "GET", "GetLeadWithNarratives", c =>
            {
                var lead = c.Store.Lead(c.QueryId("leadId"));
                if (!c.Store.CanSeeLead(lead, c.QueryId("agentId")))
                {
                    throw new ApiError(403, "This lead is not assigned to you.");
                }
                return c.Store.LeadView(lead, true, c.QueryInt("skip"), c.QueryInt("take"));
            });
            CaptinServerApp.Api(app, "GET", "GetLeadById", c =>
            {
                var lead = c.Store.Leads.FirstOrDefault(l => l.Id == c.QueryId("leadId") && !l.IsDeleted);
                return lead != null && c.Store.CanSeeLead(lead, c.QueryId("agentId"));
            });
            CaptinServerApp.Api(app, "GET", "GetNarrativeWithArtifacts", GetNarratives);
            CaptinServerApp.Api(app, "POST", "CreateLeadNarrative", c => AddNarrative(c, NarrativeType.Lead));
            CaptinServerApp.Api(app, "POST", "CreateEventNarrative", c => AddNarrative(c, NarrativeType.Event));
            CaptinServerApp.Api(app, "POST", "CreateDispositionNarrative", c => AddNarrative(c, NarrativeType.Disposition));
            CaptinServerApp.Api(app, "GET", "GetAgentLeadNarratives", c =>
            {
                var agentId = c.QueryId("agentId");
                var all = c.Store.Leads.Where(l => !l.IsDeleted && l.IncidentId == c.QueryId("incidentId")).SelectMany(c.Store.AllNarratives)
                    .Select(x => x.Narrative).Where(n => c.QueryBool("isAdmin") || n.AgentId == agentId);
                return Store.Page(all.OrderByDescending(n => n.TimeStamp), c.QueryInt("skip"), c.QueryInt("take")).Select(c.Store.NarrativeView).ToList();
            });
            CaptinServerApp.Api(app, "POST", "CreateLeadReview", CreateLeadReview);
            CaptinServerApp.Api(app, "POST", "AddEvidence", c =>
            {
                var item = c.Body<EvidenceItem>();
                c.Store.Incident(c.QueryId("incidentId"));
                item.Id = item.Id == Guid.Empty ? Guid.NewGuid() : item.Id;
                item.CollectedTimeUTC = item.CollectedTimeUTC == default ? DateTime.UtcNow : item.CollectedTimeUTC;
                item.CollectingAgentId = item.CollectingAgentId == Guid.Empty ? c.Caller : item.CollectingAgentId;
                item.CreatedDateTime = DateTime.UtcNow;
                item.DigitalArtifacts?.ForEach(Stamp);
                c.Store.Evidence.Add(item);
                return item;
            });
            CaptinServerApp.Api(app, "POST", "CreateBugReport", c =>
            {
                var report = c.Body<BugReport>();
                report.Id = Guid.NewGuid();
                report.ReporterId = report.ReporterId == Guid.Empty ? c.QueryId("creatorId") : report.ReporterId;
                report.CreatorAgentId = c.QueryId("creatorId");
                report.CreatedDateTime = DateTime.UtcNow;
                report.DigitalArtifacts?.ToList().ForEach(Stamp);
                c.Store.BugReports.Add(report);
                Console.WriteLine("[bug] from " + c.Store.AgentOf(report.ReporterId)?.Email + ": " + report.BugDetails);
                return report;
            });

            CaptinServerApp.Api(app, "GET", "GetInvestigativeTeam", c =>
                c.Store.Teams.Where(t => t.IncidentId == c.QueryId("incidentId")).Select(c.Store.TeamView).ToList());
            CaptinServerApp.Api(app, "GET", "GetInvestigaiveTeamOfficers", c =>
                c.Store.TeamView(c.Store.Teams.FirstOrDefault(t => t.Id == c.QueryId("teamId")) ?? throw new ApiError(404, "Team not found.")).Agents);
            CaptinServerApp.Api(app, "POST", "CreateGroupChatWithTeamOfficers", ChatRoutes.CreateTeamGroup);

            CaptinServerApp.Api(app, "GET", "GetMapAreasByIncident", c => c.Store.MapAreas.Where(m => m.IncidentId == c.QueryId("incidentId")).ToList());
            CaptinServerApp.Api(app, "GET", "GetMapAreasById", c =>
                c.Store.MapAreas.FirstOrDefault(m => m.Id == c.QueryId("mapAreaId")) ?? throw new ApiError(404, "Map area not found."));
            // The commander's side (not called by the app): draw a map area.
            CaptinServerApp.Api(app, "POST", "CreateMapArea", c =>
            {
                var area = c.Body<MapArea>();
                var incident = c.Store.Incident(area.IncidentId);
                area.Id = area.Id == Guid.Empty ? Guid.NewGuid() : area.Id;
                area.CreatorAgentId = c.Caller;
                area.CreatedDateTime = DateTime.UtcNow;
                c.Store.MapAreas.Add(area);
                c.Push(incident.OfficerIds, "UpdateMapArea", new MapAreaArgs { MapAreaId = area.Id, Message = MapAreaArgs.MessageType.Add });
                return area;
            });
        }

        private static void Stamp(DigitalArtifact a)
        {
            a.Id = a.Id == Guid.Empty ? Guid.NewGuid() : a.Id;
            a.CreatedUTC = a.CreatedUTC == default ? DateTime.UtcNow : a.CreatedUTC;
            // the addresses are kept unsigned: the app signs them as it reads them
            a.Uri = a.Uri?.Split('?')[0];
            a.ThumnailUri = a.ThumnailUri?.Split('?')[0];
        }

        private static IncidentBrief FindBrief(Store store, Guid id) =>
            store.Briefs.FirstOrDefault(b => b.Id == id) ?? throw new ApiError(404, "Brief not found.");

        /// <summary>The brief with its updates (ordered by Position, filtered by searchText, paged) and their authors.</summary>
        private static Brief BriefView(Store store, IncidentBrief brief, int skip, int take, string search)
        {
            var view = Json.Clone<Brief>(brief);
            view.BriefAuthor = store.AgentOf(brief.BriefAuthorId);
            var updates = brief.BriefUpdates.Where(u => u.Visible && (string.IsNullOrEmpty(search)
                || (u.Title ?? "").Contains(search, StringComparison.OrdinalIgnoreCase) || (u.Text ?? "").Contains(search, StringComparison.OrdinalIgnoreCase)));
            view.BriefUpdates = new ObservableCollection<BriefUpdate>(Store.Page(updates.OrderBy(u => u.Position), skip, take).Select(u =>
            {
                var copy = Json.Clone<BriefUpdate>(u);
                copy.BriefUpdateAuthor = store.AgentOf(u.BriefUpdateAuthorId);
                return copy;
            }));
            return view;
        }

        private static object GetBrief(Call c)
        {
            var incident = c.Store.Incident(c.QueryId("incidentId"));
            var brief = c.Store.Briefs.FirstOrDefault(b => b.IncidentId == incident.Id);
            return brief == null ? null : BriefView(c.Store, brief, c.QueryInt("skip"), c.QueryInt("take"), c.Query("searchText"));
        }

        private static void PushBrief(Call c, IncidentBrief brief, Guid briefOrUpdateId, bool isBrief, string method, string infoMethod, bool deletedParent = false)
        {
            var incident = c.Store.FindIncident(brief.IncidentId);
            if (incident == null)
            {
                return;
            }
            c.PushEach(incident.OfficerIds, method, agentId => new BriefRefreshArgs
            {
                BriefId = briefOrUpdateId,
                AgentId = agentId,
                IncidentId = incident.Id,
                CreatorId = c.Caller,
                IsBrief = isBrief,
                IsDeletedParentBrief = deletedParent,
            });
            c.Push(incident.OfficerIds, infoMethod, incident.Id.ToString());
        }

        private static object DeleteBrief(Call c)
        {
            var brief = FindBrief(c.Store, c.QueryId("briefId"));
            c.Store.RequirePermission(c.QueryId("deletingAgentId"), CaptinConstants.DeleteDigitalBriefing);
            c.Store.Briefs.Remove(brief);
            PushBrief(c, brief, brief.Id, true, "DeleteBrief", "DeleteBriefInfo", deletedParent: true);
            return true;
        }

        private static object DeleteBriefUpdate(Call c)
        {
            var id = c.QueryId("briefUpdateId");
            var brief = c.Store.Briefs.FirstOrDefault(b => b.BriefUpdates.Any(u => u.Id == id)) ?? throw new ApiError(404, "Brief update not found.");
            c.Store.RequirePermission(c.QueryId("deletingAgentId"), CaptinConstants.DeleteDigitalBriefingUpdate);
            brief.BriefUpdates.Remove(brief.BriefUpdates.First(u => u.Id == id));
            PushBrief(c, brief, id, false, "DeleteBrief", "DeleteBriefInfo");
            return true;
        }

        private static object CreateBriefUpdate(Call c)
        {
            var update = c.Body<BriefUpdate>();
            var creatorId = c.QueryId("creatorId");
            c.Store.RequirePermission(creatorId, CaptinConstants.CreateDigitalBriefingUpdate);
            var brief = FindBrief(c.Store, update.BriefId);
            update.Id = update.Id == Guid.Empty ? Guid.NewGuid() : update.Id;
            update.BriefUpdateAuthorId = creatorId;
            update.BriefUpdateAuthor = null;
            update.Created = DateTime.UtcNow;
            update.Visible = true;
            update.Position = brief.BriefUpdates.Count == 0 ? 1 : brief.BriefUpdates.Max(u => u.Position) + 1;
            update.DigitalArtifacts?.ToList().ForEach(Stamp);
            brief.BriefUpdates.Add(update);
            foreach (var officerId in c.Store.Incident(brief.IncidentId).OfficerIds.Where(id => id != creatorId))
            {
                c.Store.Notify(officerId, NotificationType.AddBrief, "Brief updated", update.Title, brief.IncidentId);
            }
            PushBrief(c, brief, update.Id, false, "AddBrief", "CreateBriefInfo");
            return update;
        }

        private static NarrativeType ParseNarrativeType(string name)
        {
            switch ((name ?? "").Trim().ToLowerInvariant())
            {
                case "lead": case "case": return NarrativeType.Lead;
                case "event": return NarrativeType.Event;
                case "disposition": case "recommendeddisposition": return NarrativeType.Disposition;
                default: throw new ApiError(400, "Unknown narrative type '" + name + "'.");
            }
        }

        private static ObservableCollection<LeadNarrative> NarrativesOf(Lead lead, NarrativeType type) =>
            type == NarrativeType.Lead ? lead.LeadNarratives : type == NarrativeType.Event ? lead.EventNarratives : lead.DispositionNarratives;

        /// <summary>The agent's narratives of one kind on a lead, newest first; with fileType only those artifacts (and narratives having one).</summary>
        private static object GetNarratives(Call c)
        {
            var lead = c.Store.Lead(c.QueryId("leadId"));
            var agentId = c.QueryId("agentId");
            var fileType = c.Query("fileType");
            var list = NarrativesOf(lead, ParseNarrativeType(c.Query("narrativeType"))).Where(n => agentId == Guid.Empty || n.AgentId == agentId).Select(c.Store.NarrativeView);
            if (fileType != "")
            {
                list = list.Select(n =>
                {
                    n.DigitalArtifacts = n.DigitalArtifacts.Where(a => string.Equals(a.FileType, fileType, StringComparison.OrdinalIgnoreCase)).ToList();
                    return n;
                }).Where(n => n.DigitalArtifacts.Count > 0);
            }
            return Store.Page(list.OrderByDescending(n => n.TimeStamp), c.QueryInt("skip"), c.QueryInt("take")).ToList();
        }

        private static object AddNarrative(Call c, NarrativeType type)
        {
            var narrative = c.Body<LeadNarrative>();
            var lead = c.Store.Lead(narrative.InvestigativeLeadId);
            narrative.AgentId = narrative.AgentId == Guid.Empty ? c.Caller : narrative.AgentId;
            if (!c.Store.CanSeeLead(lead, narrative.AgentId))
            {
                throw new ApiError(403, "This lead is not assigned to you.");
            }
            // the officer's own narrative sent again (more text or media in the same notes session) is updated in place
            var existing = NarrativesOf(lead, type).FirstOrDefault(n => n.Id == narrative.Id && n.AgentId == narrative.AgentId);
            narrative.Id = narrative.Id == Guid.Empty || (existing == null && AllIds(lead).Contains(narrative.Id)) ? Guid.NewGuid() : narrative.Id;
            narrative.TimeStamp = narrative.TimeStamp == default ? DateTime.UtcNow : narrative.TimeStamp;
            narrative.CreatedDateTime = existing?.CreatedDateTime ?? DateTime.UtcNow;
            narrative.Agent = null;
            narrative.DigitalArtifacts ??= new List<DigitalArtifact>();
            narrative.DigitalArtifacts.ForEach(Stamp);
            if (existing != null)
            {
                narrative.EditedDateTime = DateTime.UtcNow;
                NarrativesOf(lead, type).Remove(existing);
            }
            NarrativesOf(lead, type).Add(narrative);
            c.Push(c.Store.LeadAudience(lead).Where(id => id != narrative.AgentId), "UpdateNotes", lead.Id.ToString());
            return c.Store.NarrativeView(narrative);
        }

        private static IEnumerable<Guid> AllIds(Lead lead) => lead.LeadNarratives.Concat(lead.EventNarratives).Concat(lead.DispositionNarratives).Select(n => n.Id);

        private static object CreateLeadReview(Call c)
        {
            var review = c.Body<LeadReview>();
            var lead = c.Store.Lead(review.InvestigativeLeadId);
            review.ReviewSenderId = review.ReviewSenderId == Guid.Empty ? c.Caller : review.ReviewSenderId;
            c.Store.RequirePermission(review.ReviewSenderId, CaptinConstants.SubmitLeadforReview);
            if (!c.Store.CanSeeLead(lead, review.ReviewSenderId))
            {
                throw new ApiError(403, "This lead is not assigned to you.");
            }
            review.Id = Guid.NewGuid();
            review.CreatedDateTime = DateTime.UtcNow;
            c.Store.LeadReviews.Add(review);
            lead.IsLeadReview = true;
            lead.LeadReviewedUTC = DateTime.UtcNow;
            var sender = c.Store.Officer(review.ReviewSenderId).Agent;
            var reviewers = c.Store.LeadAudience(lead).Where(id => c.Store.IsCoordinator(id) && id != sender.Id).ToList();
            foreach (var reviewer in reviewers)
            {
                var n = c.Store.Notify(reviewer, NotificationType.InvestigativeLeadTrigger, "Lead submitted for review",
                    sender.Name + " submitted '" + lead.Title + "' (" + review.LeadReviewType + "): " + review.Comment, lead.IncidentId);
                n.InvestigativeLeadId = lead.Id;
                n.ResponseAgentId = sender.Id;
            }
            c.PushEach(reviewers, "LeadReview", agentId => new InvestigativeLeadArgs { IncidentId = lead.IncidentId, LeadId = lead.Id, AgentId = agentId, CreatorId = sender.Id });
            return true;
        }

        private static string Report(Store store, Incident incident, bool leadsOnly)
        {
            var text = new StringBuilder();
            text.AppendLine((leadsOnly ? "Leads of incident " : "Incident report: ") + incident.Name);
            text.AppendLine("Generated " + DateTime.UtcNow.ToString("u"));
            if (!leadsOnly)
            {
                text.AppendLine("Officers: " + string.Join(", ", incident.OfficerIds.Select(store.AgentOf).Where(a => a != null).Select(a => a.Name)));
                foreach (var brief in store.Briefs.Where(b => b.IncidentId == incident.Id))
                {
                    text.AppendLine("Brief: " + brief.Title + " - " + brief.Content);
                    foreach (var u in brief.BriefUpdates.OrderBy(u => u.Position))
                    {
                        text.AppendLine("  Update: " + u.Title + " - " + u.Text);
                    }
                }
            }
            foreach (var lead in store.Leads.Where(l => l.IncidentId == incident.Id && !l.IsDeleted))
            {
                text.AppendLine("Lead " + lead.ControlID + ": " + lead.Title + " - " + lead.Description);
                foreach (var (_, type, n) in store.AllNarratives(lead).OrderBy(x => x.Narrative.TimeStamp))
                {
                    text.AppendLine("  " + type + " narrative by " + store.AgentOf(n.AgentId)?.Name + " at " + n.TimeStamp.ToString("u") + ": " + n.Text);
                }
            }
            return text.ToString();
        }
    }
}
