/*
 * Wraps one group of the client's REST calls: chat groups, notifications, investigative leads and
 * their narratives, incident comments, bug reports, tier levels and tips. Every method follows the
 * same path. It puts its scalar arguments into a string dictionary, joins the connection manager's
 * BaseURL with an APIUrlResource path through MainSiteUrl, appends the dictionary with
 * GetQueryStringUrl, then hands the URL, any body, the auth token and the cancellation token to
 * httpRepository. The methods keep no state of their own, so they can be called in any order. What
 * the server sends back comes to the caller unchanged as the ApiResult from httpRepository.
 */
namespace ZaltaTo.Captin.Client
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.SignalR.Client;
    using Microsoft.AspNetCore.Http.Connections.Client;
    using ZaltaTo.Captin.Client.Services.Response;
    using ZaltaTo.Captin.Client.Services.Interface;
    using ZaltaTo.Captin.Models.Incident;
    using ZaltaTo.Captin.Models.Members;
    using ZaltaTo.Captin.Models.Notifications;
    using Xamarin.Essentials;
    using System.Net.Http;
    using ZaltaTo.Captin.Infrastructure.Interface;
    using ZaltaTo.Captin.Models.Resources;
    using Xamarin.Forms;
    using global::Models.Lead;
    using ZaltaTo.Captin.Models.Lead;
    using ZaltaTo.Captin.Models.GroupChat;
    using ZaltaTo.Captin.Messages.CaptinMessageArgs;
    using System.Threading.Channels;
    using ZaltaTo.Captin.Client.Services;
    using ZaltaTo.Captin.Client.Services.Hub;
    using ZaltaTo.Captin.Messages.Events;

    public partial class CaptinClient : BaseRepository, ICaptinClient, IHubClient
    {
        /// <summary>
        /// Posts the args object as the request body and returns the ChatGroup that httpRepository
        /// reads from the reply.
        /// </summary>
        public async Task<ApiResult<ChatGroup>> CreateChatGroupWithTeamOfficersAsync(InviteToGroupChatArgs args, string authToken, CancellationToken token)
        {

            // The dictionary is empty, so every input travels in the body. The URL still passes
            // through GetQueryStringUrl, like every other method here.
            var queryStringParams = new Dictionary<string, string> { };

            // BaseURL is read from connectionManager on each call, so a change to the connection's
            // base address applies to the next request without rebuilding this client.
            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.CreateGroupChatWithTeamOfficers);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            // The caller's cancellation token flows straight into the HTTP call, so cancelling it
            // ends this request and no other.
            return await this.httpRepository.PostAsync<ChatGroup>(
                requestUri, args, authToken, token);
        }

        /// <summary>
        /// Reads the notification list for one incident and agent. Both Guids go into the query
        /// string in their default hyphenated 36-character form.
        /// </summary>
        public async Task<ApiResult<List<Notification>>> GetNotifications(Guid incidentId, Guid agentId, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                { "agentId",agentId.ToString()}
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetNotificationsByAgentId);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);
            return await this.httpRepository.GetAsync<List<Notification>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Same query shape as GetNotifications, incidentId plus agentId, but sent to the
        /// message-notification resource, so the two lists come from separate endpoints.
        /// </summary>
        public async Task<ApiResult<List<Notification>>> GetMessageNotifications(Guid incidentId, Guid agentId, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                { "agentId",agentId.ToString()}
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetMessageNotificationsByAgentId);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);
            return await this.httpRepository.GetAsync<List<Notification>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Returns only a count, for one incident and agent, read as an int from the same two query
        /// parameters the list calls use.
        /// </summary>
        public async Task<ApiResult<int>> GetAgentNotificationsCount(Guid incidentId, Guid agentId, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                { "agentId", agentId.ToString()}
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetNotificationCountByAgentId);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            // The generic argument is int, so the reply body must deserialize to a single integer
            // rather than to a list.
            return await this.httpRepository.GetAsync<int>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Sends the whole Notification object as the POST body and reads back a bool. No
        /// identifiers go in the URL.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateNotificationStatus(Notification notification, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string> { };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.UpdateNotificationStatus);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.PostAsync<bool>(
                requestUri, notification, authToken, token);
        }
        /// <summary>
        /// Sends the list of notification ids as the POST body. It also writes a notificationList
        /// query entry built from List.ToString().
        /// </summary>
        public async Task<ApiResult<bool>> UpdateSeenNotifcations(List<Guid> notificationsList, string authToken, CancellationToken token)
        {
            // List<Guid>.ToString() comes from object.ToString, so this value is the list's type
            // name, not its contents. The ids themselves reach the server only through the body.
            var queryStringParams = new Dictionary<string, string>
            {
                { "notificationList", notificationsList.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.UpdateSeenNotifications);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            // The same notificationsList instance is serialized as the body, and a null list is
            // passed on as is.
            return await this.httpRepository.PostAsync<bool>(
                requestUri, notificationsList, authToken, token);
        }

        /// <summary>
        /// Marks one notification as seen, posting the full Notification object as the body in the
        /// same way UpdateNotificationStatus does, but to its own resource.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateSeenNotifcationForCurrentUser(Notification notification, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string> { };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.UpdateSeenNotificationForCurrentUser);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.PostAsync<bool>(
                requestUri, notification, authToken, token);
        }

        /// <summary>
        /// Posts the whole list of Notification objects, not just their ids, and reads a bool back
        /// from the server.
        /// </summary>
        public async Task<ApiResult<bool>> ClearAllNotifications(List<Notification> notifications, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string> { };


            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.ClearAllNotifications);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.PostAsync<bool>(
                requestUri, notifications, authToken, token);
        }

        /// <summary>
        /// Unlike most methods here, it takes incidentId and agentId as strings, so they are placed
        /// in the query without any Guid formatting. With the defaults, skip=0 and take=0 are sent
        /// as "0".
        /// </summary>
        public async Task<ApiResult<List<InvestigativeLead>>> GetLeadsByIncident(string incidentId, string agentId, string authToken, CancellationToken token, int skip = 0, int take = 0)
        {
            // The entries are passed in declaration order, incidentId, agentId, skip, take. Any
            // ordering in the final query string depends on GetQueryStringUrl.
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId },
                { "agentId", agentId },
                { "skip", skip.ToString() },
                { "take", take.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetInvestigativeLead);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<InvestigativeLead>>(
                requestUri, authToken, token);
        }
        /// <summary>
        /// Fetches a single InvestigativeLead by lead id. The skip and take paging values go along
        /// in the query even though one object comes back.
        /// </summary>
        public async Task<ApiResult<InvestigativeLead>> GetLeadWithNarrativesByLeadId(Guid leadId, Guid agentId, string authToken, CancellationToken token, int skip = 0, int take = 0)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "leadId", leadId.ToString() },
                { "agentId", agentId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetLeadWithNarratives);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<InvestigativeLead>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// fileType defaults to null and still gets its own dictionary entry, so the dictionary
        /// always holds six keys. How a null value is written into the URL is up to
        /// GetQueryStringUrl.
        /// </summary>
        public async Task<ApiResult<List<LeadNarrative>>> GetNarrativesWithArtifactsByLeadId(Guid leadId, string narrativeType, Guid agentId, string authToken, CancellationToken token, string fileType = null, int skip = 0, int take = 0)
        {
            // narrativeType is passed on as given, with no check, so a null or empty string
            // reaches GetQueryStringUrl unchanged.
            var queryStringParams = new Dictionary<string, string>
            {
                { "leadId", leadId.ToString() },
                { "narrativeType", narrativeType},
                { "fileType", fileType},
                { "agentId", agentId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetNarrativeWithArtifacts);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<LeadNarrative>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// The three create calls that follow share this shape. Each posts a LeadNarrative as the
        /// body and reads one back; only the APIUrlResource path differs.
        /// </summary>
        public async Task<ApiResult<LeadNarrative>> CreateLeadNarrative(LeadNarrative leadNarrative, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string> { };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.CreateLeadNarrative);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.PostAsync<LeadNarrative>(
                requestUri, leadNarrative, authToken, token);
        }
        /// <summary>
        /// Same body and return type as CreateLeadNarrative, but posted to the CreateEventNarrative
        /// resource.
        /// </summary>
        public async Task<ApiResult<LeadNarrative>> CreateEventNarrative(LeadNarrative leadNarrative, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string> { };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.CreateEventNarrative);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.PostAsync<LeadNarrative>(
                requestUri, leadNarrative, authToken, token);
        }

        /// <summary>
        /// Same body and return type as CreateLeadNarrative, but posted to the
        /// CreateDispositionNarrative resource.
        /// </summary>
        public async Task<ApiResult<LeadNarrative>> CreateDispositionNarrative(LeadNarrative leadNarrative, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string> { };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.CreateDispositionNarrative);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.PostAsync<LeadNarrative>(
                requestUri, leadNarrative, authToken, token);
        }

        /// <summary>
        /// isAdmin is converted with bool.ToString(), which yields "True" or "False" with a capital
        /// first letter. For example, isAdmin=true with default paging sends isAdmin=True, skip=0
        /// and take=0.
        /// </summary>
        public async Task<ApiResult<List<LeadNarrative>>> GetAgentLeadNarratives(Guid agentId, Guid incidentId, bool isAdmin, string authToken, CancellationToken cancellationToken, int skip = 0, int take = 0)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "agentId", agentId.ToString() },
                { "incidentId", incidentId.ToString()},
                { "isAdmin", isAdmin.ToString()},
                { "skip", skip.ToString() },
                { "take", take.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetAgentLeadNarratives);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<LeadNarrative>>(
                requestUri, authToken, cancellationToken);
        }
        /// <summary>
        /// Posts the LeadReview object to the CreateLeadReview resource and reads back only a bool.
        /// </summary>
        public async Task<ApiResult<bool>> SendLeadReview(LeadReview leadReview, string authToken, CancellationToken cancellationToken)
        {
            var queryStringParams = new Dictionary<string, string> { };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.CreateLeadReview);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);
            return await this.httpRepository.PostAsync<bool>(
                requestUri, leadReview, authToken, cancellationToken);
        }

        /// <summary>
        /// Returns a bool for one lead and agent pair, read through a GET on the GetLeadById
        /// resource.
        /// </summary>
        public async Task<ApiResult<bool>> CheckLeadIsAvailable(Guid leadId, Guid agentId, string authToken, CancellationToken cancellationToken)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "leadId", leadId.ToString() },
                { "agentId", agentId.ToString()}
            };

            // This call reuses the GetLeadById resource path, so a change to that path in
            // APIUrlResource also changes what this method requests.
            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetLeadById);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);
            return await this.httpRepository.GetAsync<bool>(
                requestUri, authToken, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<ApiResult<List<Models.Team.InvestigativeTeam>>> GetTeamsByIncident(
            string incidentId,
            string authToken,
            CancellationToken token)
        {
            // incidentId arrives as a string and goes into the query unchanged, just as in
            // GetLeadsByIncident.
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetInvestigativeTeam);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<Models.Team.InvestigativeTeam>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Lists the officers of one team. The requesting agentId is sent next to teamId in the
        /// query string.
        /// </summary>
        public async Task<ApiResult<List<Models.Agency.Agent>>> GetInvestigativeTeamOfficers(
            Guid teamId,
            Guid agentId,
            string authToken,
            CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "teamId", teamId.ToString() },
                { "agentId", agentId.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetInvestigaiveTeamOfficers);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<Models.Agency.Agent>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Everything except the auth token goes into the query string. The POST body is the
        /// incidentId Guid on its own, not the comment text.
        /// </summary>
        public async Task<ApiResult<IncidentCommentIC>> AddCommentIC(Guid incidentId, Guid senderId, string comment, string authToken, CancellationToken token)
        {
            // comment.ToString() is called on the argument, so a null comment throws
            // NullReferenceException here, before any URL is built or request is sent.
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                { "senderId", senderId.ToString() },
                { "comment", comment.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.AddIncidentCommentIC);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);
            // The server's reply is read as the IncidentCommentIC it created.
            return await this.httpRepository.PostAsync<IncidentCommentIC>(
                requestUri, incidentId, authToken, token);
        }

        /// <summary>
        /// Reads every IC comment for an incident. The only parameter is incidentId, and no paging
        /// values are sent.
        /// </summary>
        public async Task<ApiResult<List<IncidentCommentIC>>> GetIncidentCommentICs(Guid incidentId, string authToken, CancellationToken cancellationToken)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetIncidentCommentIC);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<IncidentCommentIC>>(
                requestUri, authToken, cancellationToken);
        }

        /// <summary>
        /// skip and take are required here and come before the token, unlike the lead methods where
        /// they are optional and come last. searchText is optional and defaults to null.
        /// </summary>
        public async Task<ApiResult<List<Models.Feedback.BugReport>>> GetBugReport(Guid officerId, string authToken, int skip, int take, CancellationToken token, string searchText = null)
        {
            // searchText always gets a key even when it is null. The query therefore always holds
            // four entries, and how null is rendered is up to GetQueryStringUrl.
            var queryStringParams = new Dictionary<string, string>
            {
                { "officerId", officerId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetBugReport);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<Models.Feedback.BugReport>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// creatorId goes in the query string and the BugReport goes in the POST body. The created
        /// report is read back from the reply.
        /// </summary>
        public async Task<ApiResult<Models.Feedback.BugReport>> CreateBugReport(Models.Feedback.BugReport bugReport, Guid creatorId, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "creatorId", creatorId.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.CreateBugReport);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);
            return await this.httpRepository.PostAsync<Models.Feedback.BugReport>(
                requestUri, bugReport, authToken, token);
        }



        /// <summary>
        /// Reads a FileData result for one incident and agent. Anything about the file's content or
        /// format comes from the FileData model and the server.
        /// </summary>
        public async Task<ApiResult<FileData>> GetIncidentReport(Guid incidentId, Guid agentId, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                { "agentId",agentId.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetIncidentReport);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);
            return await this.httpRepository.GetAsync<FileData>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// tierLevel is an int converted with ToString. For example, tier 2 is sent as tierLevel=2,
        /// and no range check is done before sending.
        /// </summary>
        public async Task<ApiResult<List<Models.Agency.Agent>>> GetAgentsFromTierLevel(
            Guid incidentId,
            int tierLevel,
            string authToken,
            CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                { "tierLevel", tierLevel.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetTierAgents);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<Models.Agency.Agent>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// The result is a value tuple. The names OwnersTier and LocalTier exist only at compile
        /// time, so the deserializer inside httpRepository sees the fields Item1 and Item2.
        /// </summary>
        public async Task<ApiResult<(int OwnersTier, int LocalTier)>> GetTierLevelbyIncidentId(
            Guid incidentId,
            string authToken,
            CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetTierLevel);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            // The reply must fit a two-int ValueTuple. Item1 becomes OwnersTier and Item2 becomes
            // LocalTier, going by position.
            return await this.httpRepository.GetAsync<(int OwnersTier, int LocalTier)>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// The only PUT here with no query string: all six inputs except the tokens are sent
        /// together in the body.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateIncidentTierLevel(
            Guid incidentId,
            int tierLevel,
            List<Guid> agents,
            List<Guid> teams,
            string authToken,
            CancellationToken token)
        {
            // An anonymous object serves as the body, so its property names, IncidentId,
            // TierLevel, Agents and Teams, are the field names the serializer writes. Renaming
            // them changes the request.
            var updateTierLevelSetArguments = new
            {
                IncidentId = incidentId,
                TierLevel = tierLevel,
                Agents = agents,
                Teams = teams,
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.UpdateIncidentTierLevel);

            // GetQueryStringUrl is skipped here, so the URL is exactly MainSiteUrl's result.
            return await this.httpRepository.PutAsync<bool>(
                requestUri, updateTierLevelSetArguments, authToken, token);
        }

        /// <summary>
        /// Same query shape as GetAgentsFromTierLevel, but it reads AgencyTeam entries from the
        /// GetTierTeams resource.
        /// </summary>
        public async Task<ApiResult<List<Models.Configuration.AgencyTeam>>> GetTeamsFromTierLevel(
            Guid incidentId,
            int tierLevel,
            string authToken,
            CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                { "tierLevel", tierLevel.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetTierTeams);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<Models.Configuration.AgencyTeam>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Returns teams and agents together as one tuple. goingDownALevel is sent as "True" or
        /// "False" next to the tier number.
        /// </summary>
        public async Task<ApiResult<(List<Models.Configuration.AgencyTeam>, List<Models.Agency.Agent>)>> GetTeamsAndAgentsFromTierLevel(
            Guid incidentId,
            int tierLevel,
            bool goingDownALevel,
            string authToken,
            CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                { "tierLevel", tierLevel.ToString() },
                { "goingDownALevel", goingDownALevel.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.tierteamsandagents);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            // The tuple is named Teams and Agents only in this call. It converts to the unnamed
            // return type by position, so the first element must be the teams list.
            return await this.httpRepository.GetAsync<(List<Models.Configuration.AgencyTeam> Teams, List<Models.Agency.Agent> Agents)>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Uses PUT, unlike UpdateTipAsync, which uses POST for a similar update. editorId goes in
        /// the query string and the BugReport in the body.
        /// </summary>
        public async Task<ApiResult<Models.Feedback.BugReport>> UpdateBugReport(Models.Feedback.BugReport bugReport, Guid editorId, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "editorId", editorId.ToString() },
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.UpdateBugReport);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            // The updated BugReport is read back from the reply, so callers get the server's copy
            // rather than the object they sent.
            return await this.httpRepository.PutAsync<Models.Feedback.BugReport>(
                requestUri, bugReport, authToken, token);
        }

        /// <summary>
        /// Both ids travel in the query string, because the DELETE call here carries no body.
        /// </summary>
        public async Task<ApiResult<bool>> DeleteBugReport(Guid bugReportId, Guid deletingAgentId, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "deletingAgentId", deletingAgentId.ToString() },
                { "bugReportId", bugReportId.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.DeleteBugReport);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            // Returns the server's bool for the delete.
            return await this.httpRepository.DeleteAsync<bool>(
                requestUri, authToken, token);
        }

        /// <inheritdoc />
        public async Task<ApiResult<List<Tip>>> GetTipsForIncidentAsync(
            Guid incidentId,
            string authToken,
            int skip,
            int take,
            CancellationToken token,
            string searchText = null,
            bool isGetOpenTip = false)
        {
            // isGetOpenTip defaults to false and is always sent, as "False" or "True". searchText
            // may be null but still has its own key.
            var queryStringParams = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText },
                { "isGetOpenTip", isGetOpenTip.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetTipsForIncident);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<Tip>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Lists tips for one creating agent, with paging and an optional search text. No agency or
        /// incident filter is sent.
        /// </summary>
        public async Task<ApiResult<List<Tip>>> GetTipsForTipCreatorAsync(
            Guid agentId,
            string authToken,
            int skip,
            int take,
            CancellationToken token,
            string searchText = null)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "agentId", agentId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetTipsForTipCreator);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<Tip>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Sends both agencyId and agentId alongside paging and searchText. With searchText
        /// omitted, the dictionary holds five entries and the last one is null.
        /// </summary>
        public async Task<ApiResult<List<Tip>>> GetAllTipsAsync(
            Guid agencyId,
            Guid agentId,
            string authToken,
            int skip,
            int take,
            CancellationToken token,
            string searchText = null)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "agencyId", agencyId.ToString() },
                { "agentId", agentId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetAllTips);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<List<Tip>>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Reads a single Tip by id, with tipId as the only query parameter.
        /// </summary>
        public async Task<ApiResult<Tip>> GetTipById(
            Guid tipId,
            string authToken,
            CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "tipId", tipId.ToString() },
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.GetTipById);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.GetAsync<Tip>(
                requestUri, authToken, token);
        }

        /// <summary>
        /// Posts the Tip as the body with creatorId in the query and reads back the created Tip.
        /// The parameter named Tip is the value, not the type.
        /// </summary>
        public async Task<ApiResult<Tip>> CreateTipAsync(Tip Tip, Guid creatorId, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "creatorId", creatorId.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.CreateTip);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            return await this.httpRepository.PostAsync<Tip>(
                requestUri, Tip, authToken, token);
        }

        /// <summary>
        /// The update is sent with POST, not PUT, and the reply is read as a bool rather than as
        /// the updated Tip.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateTipAsync(Tip Tip, Guid editorId, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "editorId", editorId.ToString() },
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.UpdateTip);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            // The Tip passed in is the body, and editorId is carried only in the query string.
            return await this.httpRepository.PostAsync<bool>(
                requestUri, Tip, authToken, token);
        }

        /// <summary>
        /// Deletes several tips in one call. The id list is posted as the body, while
        /// deletingAgentId stays in the query.
        /// </summary>
        public async Task<ApiResult<bool>> DeleteTipAsync(List<Guid> tipIds, Guid deletingAgentId, string authToken, CancellationToken token)
        {
            var queryStringParams = new Dictionary<string, string>
            {
                { "deletingAgentId", deletingAgentId.ToString() }
            };

            var requestUri = this.MainSiteUrl(
                this.connectionManager.BaseURL, APIUrlResource.DeleteTip);
            requestUri = this.GetQueryStringUrl(queryStringParams, requestUri);

            // Unlike DeleteBugReport, this delete is sent with POST, because the list of ids has
            // to travel in a request body.
            return await this.httpRepository.PostAsync<bool>(
                requestUri, tipIds, authToken, token);
        }

    }
}
