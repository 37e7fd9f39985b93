// Stand-in for the Captin server (not in this repository): log-in, officers, duty, location, permissions, notifications and welfare checks.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using ZaltaTo.Captin.Infrastructure.Data;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.ActivityLog;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Notifications;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;

namespace CaptinServer
{
    public static class AgentRoutes
    {
        public static void Map(WebApplication app)
        {
            CaptinServerApp.Api(app, "GET", "/api/account/login", Login, anonymous: true);
            CaptinServerApp.Api(app, "GET", "GetAgent", c => AgentIdByEmail(c, "agentEmailId"));
            CaptinServerApp.Api(app, "GET", "GetAgentWithoutToken", c => AgentIdByEmail(c, "agentEmailId"), anonymous: true);
            CaptinServerApp.Api(app, "GET", "GetAgentProfile", c => c.Store.Officer(c.QueryId("agentId")).Agent);
            CaptinServerApp.Api(app, "PUT", "MarkTemporaryPassword", MarkTemporary);
            CaptinServerApp.Api(app, "PUT", "MarkTemporaryPasswordWithoutToken", MarkTemporary, anonymous: true);
            CaptinServerApp.Api(app, "PUT", "MarkDefaultPassword", c =>
            {
                c.Store.Officer(c.QueryId("agentId")).Agent.IsTemporaryPassword = false;
                return true;
            });
            CaptinServerApp.Api(app, "POST", "ActiveAgent", Activate);
            CaptinServerApp.Api(app, "PUT", "DeactivateAgent", Deactivate);
            CaptinServerApp.Api(app, "GET", "UpdateAgentOnlineStatus", c => SetOnline(c, c.QueryId("agentId"), c.QueryBool("isOnline")));
            CaptinServerApp.Api(app, "GET", "CheckAgentActiveStatus", c => c.Store.Officer(c.QueryId("agentId")).OnDuty);
            CaptinServerApp.Api(app, "GET", "AgentlockOrDeleteStatus", LockOrDeleteStatus);
            CaptinServerApp.Api(app, "GET", "GetAgentEffectivePermissions", c => c.Store.EffectivePermissions(c.QueryId("officerId")));
            CaptinServerApp.Api(app, "GET", "GetIncident", c => c.Store.ActiveIncidentOf(c.QueryId("agentId"))?.Id ?? Guid.Empty);
            CaptinServerApp.Api(app, "PUT", "UpdateAgentLocation", UpdateLocation);
            CaptinServerApp.Api(app, "GET", "GetIncidentOfficers", c =>
                c.Store.Incident(c.QueryId("incidentId")).OfficerIds.Select(c.Store.AgentOf).Where(a => a != null).ToList());
            CaptinServerApp.Api(app, "GET", "GetAllAgencies", c =>
                Store.Page(c.Store.Agencies.Where(a => string.IsNullOrEmpty(c.Query("searchText")) || a.Name.Contains(c.Query("searchText"), StringComparison.OrdinalIgnoreCase)), c.QueryInt("skip"), c.QueryInt("take")).ToList());
            CaptinServerApp.Api(app, "GET", "GetActiveAgentsByAgency", c => AgentsByAgency(c, onDuty: true));
            CaptinServerApp.Api(app, "GET", "GetInActiveAgentsByAgency", c => AgentsByAgency(c, onDuty: false));

            CaptinServerApp.Api(app, "GET", "GetNotificationsByAgentId", c => Notifications(c).OrderByDescending(n => n.CreatedDateTime).ToList());
            CaptinServerApp.Api(app, "GET", "GetNotificationCountByAgentId", c => Notifications(c).Count(n => !n.IsSeen));
            CaptinServerApp.Api(app, "POST", "UpdateSeenNotifications", c =>
            {
                var ids = c.Body<List<Guid>>();
                c.Store.Notifications.Where(n => ids.Contains(n.Id) && n.AgentId == c.Caller).ToList().ForEach(n => n.IsSeen = true);
                return true;
            });
            CaptinServerApp.Api(app, "POST", "UpdateSeenNotificationForCurrentUser", SeenForCurrentUser);
            CaptinServerApp.Api(app, "POST", "ClearAllNotifications", c =>
            {
                var ids = c.Body<List<Notification>>().Select(n => n.Id).ToList();
                c.Store.Notifications.Where(n => ids.Contains(n.Id) && n.AgentId == c.Caller).ToList().ForEach(n => n.IsCleared = n.IsSeen = true);
                return true;
            });

            CaptinServerApp.Api(app, "POST", "AddOfficerWelfareCheck", AnswerWelfareCheck);
            // The commander's side (not called by the app): start a check for one officer (AgentId) or all officers of the incident.
            CaptinServerApp.Api(app, "POST", "CreateOfficerWelfareCheck", c => StartWelfareChecks(c, c.Body<OfficerWelfareCheck>(), c.Query("intervalTime")));
            CaptinServerApp.Api(app, "POST", "SendWelfareCheckAsImmediate", c => StartWelfareChecks(c, c.Body<OfficerWelfareCheck>(), null));
        }

        private static object Login(Call c)
        {
            var officer = c.Store.OfficerByEmail(c.Query("email"));
            if (officer == null || officer.Password != c.Query("password"))
            {
                return new UserInfo { UserName = c.Query("email"), Success = false, Message = "Invalid e-mail or password." };
            }
            if (officer.Agent.IsLocked)
            {
                return new UserInfo { UserName = c.Query("email"), Success = false, Message = "Your account is locked. Please contact your administrator." };
            }
            var token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            c.Store.Tokens[token] = officer.Agent.Id;
            return new UserInfo { UserName = officer.Agent.Email, AuthToken = token, Success = true, Message = "Login successful." };
        }

        private static object AgentIdByEmail(Call c, string name) => c.Store.OfficerByEmail(c.Query(name))?.Agent.Id ?? Guid.Empty;

        private static object MarkTemporary(Call c)
        {
            var officer = c.Store.Officer(c.QueryId("agentId"));
            officer.Agent.IsTemporaryPassword = true;
            if (c.QueryBool("isRefreshToUser"))
            {
                c.Push(new[] { officer.Agent.Id }, "UpdateUser", new UserRefreshArgs { AgentId = officer.Agent.Id, EditorId = c.Caller, IsPasswordReset = true });
            }
            return true;
        }

        private static object Activate(Call c)
        {
            var officer = c.Store.Officer(c.QueryId("agentId"));
            officer.OnDuty = true;
            officer.CheckInTime = c.Body<DateTime>();
            return new CheckInOut { AgentId = officer.Agent.Id, CheckInTime = officer.CheckInTime };
        }

        private static object Deactivate(Call c)
        {
            var officer = c.Store.Officer(c.QueryId("agentId"));
            officer.OnDuty = false;
            officer.CheckOutTime = c.Body<DateTime>();
            officer.OffDutyReason = c.Query("otherReason");
            var incident = c.Store.ActiveIncidentOf(officer.Agent.Id);
            if (incident != null)
            {
                c.Push(incident.OfficerIds.Where(id => id != officer.Agent.Id), "RemoveOfficerLocation", officer.Agent.Id.ToString());
            }
            return new CheckInOut { AgentId = officer.Agent.Id, CheckInTime = officer.CheckInTime, CheckOutTime = officer.CheckOutTime };
        }

        /// <summary>Sets the online flag and tells the officer's colleagues (NewActiveUser); also used by the hub's JoinHub.</summary>
        public static bool SetOnline(Call c, Guid agentId, bool isOnline)
        {
            var agent = c.Store.Officer(agentId).Agent;
            agent.IsOnline = isOnline;
            var incident = c.Store.ActiveIncidentOf(agentId);
            var colleagues = incident?.OfficerIds ?? c.Store.Officers.Keys.ToList();
            c.Push(colleagues.Where(id => id != agentId), "NewActiveUser",
                new UserJoinedArgs { AgentId = agentId, Email = agent.Email, Username = agent.Name, IsOnline = isOnline });
            return true;
        }

        private static object LockOrDeleteStatus(Call c)
        {
            var officer = c.Store.OfficerByEmail(c.Query("emailId"));
            if (officer == null)
            {
                return new UserInfo { UserName = c.Query("emailId"), Success = false, Message = "Your account has been deleted." };
            }
            return officer.Agent.IsLocked
                ? new UserInfo { UserName = officer.Agent.Email, Success = false, Message = "Your account is locked." }
                : new UserInfo { UserName = officer.Agent.Email, Success = true, Message = "Active" };
        }

        private static object UpdateLocation(Call c)
        {
            var args = c.Body<LocationArgs>();
            var agentId = args.AgentId == Guid.Empty ? c.Caller : args.AgentId;
            var agent = c.Store.Officer(agentId).Agent;
            agent.Location = new ZaltaTo.Captin.Models.Location.GeoPosition { Latitude = args.Latitude, Longitude = args.Longitude };
            var incident = c.Store.ActiveIncidentOf(agentId);
            if (incident != null)
            {
                args.AgentId = agentId;
                args.TimestampUTC = args.TimestampUTC == default ? DateTime.UtcNow : args.TimestampUTC;
                c.Push(incident.OfficerIds.Where(id => id != agentId), "UpdateOfficersLocation", args);
            }
            return true;
        }

        private static object AgentsByAgency(Call c, bool onDuty)
        {
            var agencyId = c.QueryBool("isAllAgency") ? Guid.Empty : c.QueryId("agencyId");
            return c.Store.Officers.Values
                .Where(o => !o.IsDeleted && o.OnDuty == onDuty && (agencyId == Guid.Empty || o.Agent.AgencyID == agencyId))
                .Select(o => o.Agent).OrderBy(a => a.LastName).ThenBy(a => a.FirstName).ToList();
        }

        private static IEnumerable<Notification> Notifications(Call c)
        {
            var incidentId = c.QueryId("incidentId");
            var agentId = c.QueryId("agentId");
            return c.Store.Notifications.Where(n => n.AgentId == agentId && !n.IsCleared
                && (incidentId == Guid.Empty || n.IncidentId == null || n.IncidentId == incidentId));
        }

        /// <summary>Marks as seen the caller's notifications of one conversation (RecipientId) or one group (ChatGroupId).</summary>
        private static object SeenForCurrentUser(Call c)
        {
            var seen = c.Body<Notification>();
            var agentId = seen.AgentId == Guid.Empty ? c.Caller : seen.AgentId;
            foreach (var n in c.Store.Notifications.Where(n => n.AgentId == agentId
                && (seen.RecipientId == null || n.RecipientId == seen.RecipientId)
                && (seen.ChatGroupId == null || n.ChatGroupId == seen.ChatGroupId)
                && (seen.RecipientId != null || seen.ChatGroupId != null || n.NotificationType == seen.NotificationType)))
            {
                n.IsSeen = true;
            }
            return true;
        }

        /// <summary>
        /// Starts a welfare check: one stored check, a notification and a ReceiveOfficerWelfareCheckNotification push per
        /// officer (the body's AgentId, or every officer of the incident but the sender); the commanders get OfficerWelfareInitiateRefresh.
        /// </summary>
        public static List<OfficerWelfareCheck> StartWelfareChecks(Call c, OfficerWelfareCheck request, string intervalTime)
        {
            var senderId = c.Caller;
            var incident = request.IncidentId != Guid.Empty ? c.Store.Incident(request.IncidentId) : c.Store.ActiveIncidentOf(senderId);
            if (incident == null || incident.IsClosed)
            {
                throw new ApiError(400, "There is no open incident to send a welfare check in.");
            }
            c.Store.RequirePermission(senderId, CaptinConstants.InitiateOfficerWelfareCheck);
            var sender = c.Store.Officer(senderId).Agent;
            var officers = request.AgentId != Guid.Empty ? new List<Guid> { c.Store.Officer(request.AgentId).Agent.Id }
                : incident.OfficerIds.Where(id => id != senderId && c.Store.FindOfficer(id) != null).ToList();
            var checks = new List<OfficerWelfareCheck>();
            foreach (var officerId in officers)
            {
                var check = new OfficerWelfareCheck
                {
                    Id = Guid.NewGuid(),
                    AgentId = officerId,
                    IncidentId = incident.Id,
                    OfficerWelfareStatus = OfficerWelfareStatus.None,
                    Comment = request.Comment,
                    CreatedDateTime = DateTime.UtcNow,
                    CreatorAgentId = senderId,
                };
                c.Store.WelfareChecks.Add(check);
                c.Store.Officer(officerId).Agent.AgentWelfareStatus = OfficerWelfareStatus.None;
                var n = c.Store.Notify(officerId, NotificationType.OfficerWelfareCheckTrigger, "Officer welfare check", "Are you OK? Please answer the welfare check.", incident.Id);
                n.OfficerWelfareCheckId = check.Id;
                n.ResponseAgentId = senderId;
                checks.Add(check);
                c.Push(new[] { officerId }, "ReceiveOfficerWelfareCheckNotification", new OfficerWelfareCheckNotificationArgs
                {
                    UserId = senderId,
                    Username = sender.Name,
                    ProfileImage = sender.ProfileImageUri,
                    IncidentId = incident.Id,
                    WelfareCheckId = check.Id,
                    Title = n.Title,
                    Content = n.Description,
                    MessageContent = n.Description,
                });
            }
            c.Push(c.Store.Commanders(incident), "OfficerWelfareInitiateRefresh", new OfficerWelfareCheckRefreshArgs
            {
                IncidentId = incident.Id,
                AgentId = senderId,
                IsStartWelfareCheck = true,
                CreatedDateTime = DateTime.UtcNow,
                IntervalTime = intervalTime,
            });
            return checks;
        }

        /// <summary>The officer's answer: stores status, comment and voice note, clears the notification, tells the commanders.</summary>
        private static object AnswerWelfareCheck(Call c)
        {
            var answer = c.Body<OfficerWelfareCheck>();
            var check = c.Store.WelfareChecks.FirstOrDefault(w => w.Id == answer.Id) ?? throw new ApiError(404, "Welfare check not found.");
            var editorId = c.Query("editorId") != "" ? c.QueryId("editorId") : c.Caller;
            if (editorId != check.AgentId)
            {
                throw new ApiError(403, "Only the officer asked can answer this welfare check.");
            }
            check.OfficerWelfareStatus = answer.OfficerWelfareStatus;
            check.Comment = answer.Comment;
            check.DigitalArtifact = answer.DigitalArtifact;
            check.EditedDateTime = DateTime.UtcNow;
            check.EditedAgentId = editorId;
            var agent = c.Store.Officer(check.AgentId).Agent;
            agent.AgentWelfareStatus = answer.OfficerWelfareStatus;
            c.Store.Notifications.Where(n => n.OfficerWelfareCheckId == check.Id).ToList().ForEach(n => n.IsSeen = n.IsCleared = true);
            var incident = c.Store.FindIncident(check.IncidentId);
            if (incident != null)
            {
                foreach (var commander in c.Store.Commanders(incident))
                {
                    var n = c.Store.Notify(commander, NotificationType.OfficerWelfareCheckResponse, "Welfare check answered",
                        agent.Name + ": " + answer.OfficerWelfareStatus + (string.IsNullOrEmpty(answer.Comment) ? "" : " - " + answer.Comment), incident.Id);
                    n.OfficerWelfareCheckId = check.Id;
                    n.ResponseAgentId = agent.Id;
                }
                c.Push(c.Store.Commanders(incident), "ReceiveOfficerWelfareCheckResponseNotification", new OfficerWelfareCheckResponseArgs
                {
                    Id = check.Id,
                    UserId = agent.Id,
                    Username = agent.Name,
                    ProfileImage = agent.ProfileImageUri,
                    MessageContent = answer.Comment,
                    Status = (ZaltaTo.Captin.Domain.OfficerWelfareStatus)(int)answer.OfficerWelfareStatus,
                    ResponseAgentId = agent.Id,
                });
            }
            return check;
        }
    }
}
