/*
 * Lets this client act on a SignalR hub and on HTTP endpoints of the main site. JoinHub,
 * LeaveFromHub and CreateOfficerWelfareCheck send calls to the hub through
 * connectionManager.Connection, and each does nothing if no connection exists yet. Most other
 * members are virtual handlers with empty or log-only bodies, so a derived client can override
 * them to react to each event. GetDocxFilePath and the map area methods build a request URL from
 * connectionManager.BaseURL and an APIUrlResource entry, add query parameters, and send the
 * request through httpRepository with the caller's auth token and cancellation token.
 */
namespace ZaltaTo.Captin.Client
{
    using Microsoft.AspNetCore.SignalR.Client;
    using ZaltaTo.Captin.Client.Services;
    using ZaltaTo.Captin.Client.Services.Interface;
    using ZaltaTo.Captin.Client.Services.Response;
    using ZaltaTo.Captin.Messages.CaptinMessageArgs;
    using ZaltaTo.Captin.Models;
    using ZaltaTo.Captin.Models.MapAreas;
    using ZaltaTo.Captin.Models.Resources;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public partial class CaptinClient : BaseRepository, ICaptinClient, IHubClient
    {
        /// <summary>
        /// User joins a signalr hub
        /// </summary>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public async Task JoinHub(string agentId)
        {
            // When Connection is null the method returns a completed task without calling
            // anything, so joining before the connection is set up is silently skipped rather than
            // throwing.
            if (connectionManager.Connection != null)
            {
                // nameof(JoinHub) produces the string "JoinHub", which is the hub method the
                // server is asked to run, so renaming this C# method also changes which server
                // method is called.
                await connectionManager.Connection.InvokeAsync(nameof(JoinHub), agentId);
            }
        }

        /// <summary>
        /// User leaves from a signalr hub
        /// </summary>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public async Task LeaveFromHub(string agentId)
        {
            // Same null guard as JoinHub: leaving while no connection exists is a no-op.
            if (connectionManager.Connection != null)
            {
                // The hub method name comes from nameof, so it always matches this method's own
                // name.
                await connectionManager.Connection.InvokeAsync(nameof(LeaveFromHub), agentId);
            }
        }

        /// <summary>
        /// The base body is empty, so unless a derived class overrides it, a new-user event has no
        /// effect here.
        /// </summary>
        public virtual async Task NewActiveUser(UserJoinedArgs userJoinedArgs)
        {
        }

        /// <summary>
        /// Create welfare check for an Officer
        /// </summary>
        /// <param name="officerWelfareCheckNotificationArgs"></param>
        /// <returns></returns>
        public async Task CreateOfficerWelfareCheck(OfficerWelfareCheckNotificationArgs officerWelfareCheckNotificationArgs)
        {
            // Without a connection the welfare check is dropped with no error or return value to
            // tell the caller.
            if (connectionManager.Connection != null)
            {
                // Unlike JoinHub this uses a string literal, so renaming the C# method would not
                // change the hub method invoked.
                await connectionManager.Connection.InvokeAsync("CreateOfficerWelfareCheck", officerWelfareCheckNotificationArgs);
            }
        }

        /// <summary>
        /// User received welfare check notification.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual async Task ReceiveOfficerWelfareCheckNotification(OfficerWelfareCheckNotificationArgs args)
        {
            // The timestamp is converted to the machine's local time before logging; Username is
            // this client's own user and args.Username is the sender. A null args throws when its
            // members are read.
            await WriteLogAsync($"CAPTIN Client Officer Welfare Check Request Received\n\t{args.TimeStamp.ToLocalTime()}: User {Username} Message from {args.Username} -- {args.MessageContent}");
        }

        /// <summary>
        /// User received welfare response notification.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual async Task ReceiveOfficerWelfareCheckResponseNotification(OfficerWelfareCheckResponseArgs args)
        {
        }

        /// <summary>
        /// User received welfare scheduled time.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public virtual async Task UpdateWelfareScheduledTime(object[] obj)
        {
        }

        /// <summary>
        /// Base handler does nothing; override it to refresh welfare state in a derived client.
        /// </summary>
        public virtual async Task OfficerWelfareInitiateRefresh(OfficerWelfareCheckRefreshArgs value)
        {
        }

        /// <summary>
        /// Private Chat Message
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual async Task ReceiveChatMessage(PrivateChatMessageArgs args)
        {
            // Logs args.Recipient instead of this client's Username, so the line shows who the
            // message was addressed to.
            await WriteLogAsync($"CaptinClient PrivateChatMessageReceived\n\t{args.TimeStamp.ToLocalTime()}: {args.Recipient} received Private Chat Message from {args.Username} -- {args.MessageContent}");
        }

        /// <summary>
        /// Empty in the base class; a derived client overrides it to handle private messages.
        /// </summary>
        public virtual async Task ReceiveMessage(PrivateMessageArgs privateMessageArgs)
        {
        }

        /// <summary>
        /// Empty in the base class, so a new chat group is ignored unless a derived client
        /// overrides this.
        /// </summary>
        public virtual async Task NewChatGroup(CreateChatGroupArgs createChatGroupArgs)
        {
        }

        /// <summary>
        /// Update ChatGroup
        /// </summary>
        /// <param name="updateChatGroupArgs"></param>
        /// <returns></returns>
        public virtual async Task UpdateChatGroup(UpdateChatGroupArgs updateChatGroupArgs)
        {
        }

        /// <summary>
        /// Removed chat group member
        /// </summary>
        /// <param name="removeMemberFromChatGroupArgs"></param>
        /// <returns></returns>
        public virtual async Task RemoveMemberFromGroup(RemoveMemberFromChatGroupArgs removeMemberFromChatGroupArgs)
        {
        }

        /// <summary>
        /// Group membership handlers in the base class keep no local state; any group list has to
        /// be kept by an override.
        /// </summary>
        public virtual async Task LeftFromChatGroup(LeaveGroupArgs leaveGroupArgs)
        {
        }

        /// <summary>
        /// Receives only the group id string, so an override must look up any other group details
        /// itself.
        /// </summary>
        public virtual async Task DeleteGroup(string groupId)
        {
        }

        /// <summary>
        /// The method name is kept exactly as written; changing its spelling renames the public
        /// virtual member that derived classes override.
        /// </summary>
        public virtual async Task RecieveGroupChatMessage(GroupChatMessageArgs args)
        {
            // Uses the same log layout as the welfare check handler: local-time timestamp, this
            // client's Username, then sender and content.
            await WriteLogAsync($"CAPTIN Client GroupMessage Received\n\t{args.TimeStamp.ToLocalTime()}: User {Username} Message from {args.Username} -- {args.MessageContent}");
        }

        /// <summary>
        /// Empty base handler for a moderator change in a chat group.
        /// </summary>
        public virtual async Task ChangeAdmin(AssignModeratorToChatGroupArgs assignModeratorToChatGroupArgs)
        {
        }

        /// <summary>
        /// Officers location update
        /// </summary>
        /// <param name="locationArgs"></param>
        /// <returns></returns>
        public virtual async Task UpdateOfficersLocation(LocationArgs locationArgs)
        {
        }

        /// <summary>
        /// Brief info handlers take a raw string, so an override must parse it itself.
        /// </summary>
        public virtual async Task CreateBriefInfo(string value)
        {
        }

        /// <summary>
        /// Empty base handler; the string payload is passed on unchanged to any override.
        /// </summary>
        public virtual async Task UpdateBriefInfo(string value)
        {
        }

        /// <summary>
        /// Empty base handler for a deleted brief info entry.
        /// </summary>
        public virtual async Task DeleteBriefInfo(string value)
        {
        }

        /// <summary>
        /// Incident handlers in this group receive a plain string and do nothing in the base class.
        /// </summary>
        public virtual async Task AssignIncident(string value)
        {
        }

        /// <summary>
        /// Empty base handler; override to react to a closed incident.
        /// </summary>
        public virtual async Task CloseIncident(string value)
        {
        }

        /// <summary>
        /// The payload is an untyped object array, so an override has to check and cast each
        /// element itself.
        /// </summary>
        public virtual async Task RemoveIncident(object[] value)
        {
        }

        /// <summary>
        /// Takes UserDetailsArgs even though it concerns an incident notification.
        /// </summary>
        public virtual async Task UpdateIncidentNotification(UserDetailsArgs value)
        {
        }

        // this is where incident is added
        public virtual async Task AddIncident(TorrerioIncidentAddArgs value)
        {
        }

        /// <summary>
        /// Shares TorrerioIncidentAddArgs with AddIncident, so one argument type serves add, close,
        /// delete, update and refresh.
        /// </summary>
        public virtual async Task CloseTorrerioIncident(TorrerioIncidentAddArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for a deleted incident.
        /// </summary>
        public virtual async Task DeleteTorrerioIncident(TorrerioIncidentAddArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for an updated incident.
        /// </summary>
        public virtual async Task UpdateIncident(TorrerioIncidentAddArgs value)
        {
        }

        /// <summary>
        /// Refreshing officers also receives TorrerioIncidentAddArgs; the base does nothing with
        /// it.
        /// </summary>
        public virtual async Task RefreshOfficers(TorrerioIncidentAddArgs value)
        {
        }

        /// <summary>
        /// Lead handlers all take InvestigativeLeadArgs and have empty bodies in the base class.
        /// </summary>
        public virtual async Task RefreshLead(InvestigativeLeadArgs args)
        {
        }

        /// <summary>
        /// Empty base handler for a lead review.
        /// </summary>
        public virtual async Task LeadReview(InvestigativeLeadArgs args)
        {
        }

        /// <summary>
        /// Empty base handler for an added lead.
        /// </summary>
        public virtual async Task AddLead(InvestigativeLeadArgs value)
        {
        }

        /// <summary>
        /// Update investigative lead
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual async Task UpdateLead(InvestigativeLeadArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for a deleted lead.
        /// </summary>
        public virtual async Task DeleteLead(InvestigativeLeadArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for an assigned lead.
        /// </summary>
        public virtual async Task AssignLead(InvestigativeLeadArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for a closed lead.
        /// </summary>
        public virtual async Task CloseTORRERIOLead(InvestigativeLeadArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for changed user details.
        /// </summary>
        public virtual async Task UpdateUserDetails(UserDetailsArgs args)
        {
        }

        /// <summary>
        /// User add, update and delete all receive UserRefreshArgs and do nothing in the base
        /// class.
        /// </summary>
        public virtual async Task AddUser(UserRefreshArgs args)
        {
        }

        /// <summary>
        /// Empty base handler for an updated user.
        /// </summary>
        public virtual async Task UpdateUser(UserRefreshArgs args)
        {
        }

        /// <summary>
        /// Empty base handler for a deleted user.
        /// </summary>
        public virtual async Task DeleteUser(UserRefreshArgs args)
        {
        }

        /// <summary>
        /// Takes a raw string payload; the base does nothing with it.
        /// </summary>
        public virtual async Task UpdateCommentIC(string value)
        {
        }

        /// <summary>
        /// Takes a raw string payload; the base does nothing with it.
        /// </summary>
        public virtual async Task UpdateNotes(string value)
        {
        }

        /// <summary>
        /// Add an executive brief
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual async Task AddBrief(BriefRefreshArgs value)
        {
        }

        /// <summary>
        /// Delete an executive brief
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual async Task DeleteBrief(BriefRefreshArgs value)
        {
        }

        /// <summary>
        /// Update an executive brief
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual async Task UpdateBrief(BriefRefreshArgs value)
        {
        }

        /// <summary>
        /// Both agency invite handlers share InviteToAgencyArgs and are empty in the base class.
        /// </summary>
        public virtual async Task InviteToAgency(InviteToAgencyArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for a refreshed agency invite.
        /// </summary>
        public virtual async Task RefreshInviteAgency(InviteToAgencyArgs value)
        {
        }

        /// <summary>
        ///  Offier location remove
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual async Task RemoveOfficerLocation(string value)
        {
        }

        /// <summary>
        /// Add/Create agency to main site
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual async Task AddAgency(AgencyRefreshArgs value)
        {
        }
        /// <summary>
        /// Empty base handler; override it to apply an agency update.
        /// </summary>
        public virtual async Task UpdateAgency(AgencyRefreshArgs value)
        {
        }

        /// <summary>
        /// Add/Create member team from agency in main site
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual async Task AddTeam(TeamRefreshArgs value)
        {
        }

        /// <summary>
        /// Update member team from agency in main site
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual async Task UpdateTeam(TeamRefreshArgs value)
        {
        }

        /// <summary>
        /// Delete member team from agency in main site
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual async Task DeleteTeam(TeamRefreshArgs value)
        {
        }

        /// <summary>
        /// Template add, update and delete share TemplateRefreshArgs and have no base behavior.
        /// </summary>
        public virtual async Task AddTemplate(TemplateRefreshArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for an updated template.
        /// </summary>
        public virtual async Task UpdateTemplate(TemplateRefreshArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for a deleted template.
        /// </summary>
        public virtual async Task DeleteTemplate(TemplateRefreshArgs value)
        {
        }

        /// <summary>
        /// Add Custom Role
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual async Task RefreshCustomRole(CustomRoleArgs value)
        {
        }

        /// <summary>
        /// Refreshes the app permission.
        /// </summary>
        /// <param name="roleArgs">The role arguments.</param>
        /// <returns></returns>
        public virtual async Task RefreshAppPermission(CustomRoleArgs roleArgs)
        {
        }

        /// <summary>
        /// Tip handlers share TipRefreshArgs; the base class ignores each tip event.
        /// </summary>
        public virtual async Task AddTip(TipRefreshArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for an edited tip.
        /// </summary>
        public virtual async Task EditTip(TipRefreshArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for a deleted tip.
        /// </summary>
        public virtual async Task DeleteTip(TipRefreshArgs value)
        {
        }

        /// <summary>
        /// Keyword handlers use TipKeywordRefreshArgs and are empty in the base class.
        /// </summary>
        public virtual async Task AddTipKeyword(TipKeywordRefreshArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for an edited tip keyword.
        /// </summary>
        public virtual async Task EditTipKeyword(TipKeywordRefreshArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for a deleted tip keyword.
        /// </summary>
        public virtual async Task DeleteTipKeyword(TipKeywordRefreshArgs value)
        {
        }

        /// <summary>
        /// Marquee and instruction text updates reuse TipRefreshArgs and are empty in the base
        /// class.
        /// </summary>
        public virtual async Task UpdateTiplineMarqueeText(TipRefreshArgs value)
        {
        }

        /// <summary>
        /// Empty base handler for updated tipline instruction text.
        /// </summary>
        public virtual async Task UpdateTiplineInstructionText(TipRefreshArgs value)
        {
        }

        /// <summary>
        /// The caller picks the response type T. Unlike the map area methods, this one calls
        /// httpRepository directly without ExecuteApiCall, so whatever that wrapper adds does not
        /// apply here.
        /// </summary>
        public async Task<ApiResult<T>> GetDocxFilePath<T>(Guid incidentId, Guid agentId, string authToken, CancellationToken token)
        {
            // Guids are sent in their default ToString form, for example
            // 00000000-0000-0000-0000-000000000000 with hyphens and no braces.
            var parameters = new Dictionary<string, string>();
            parameters.Add("incidentId", incidentId.ToString());
            parameters.Add("agentId", agentId.ToString());

            // The URL is built in two steps here, base plus resource and then the query string;
            // the methods below use BuildUrlWithQueryParameters to do both in one call.
            string requestUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetLeadDocxPath);
            requestUrl = GetQueryStringUrl(parameters, requestUrl);

            // The auth token and cancellation token are passed through unchanged to the request.
            return await httpRepository.GetAsync<T>(requestUrl, authToken, token);
        }

        /// <summary>
        /// Returns all map areas for one incident as a list inside ApiResult.
        /// </summary>
        public async Task<ApiResult<List<MapArea>>> GetMapAreasbyIncidentId(Guid incidentId, string authToken, CancellationToken token)
        {
            var values = new Dictionary<string, string>{
                { "incidentId", incidentId.ToString() }
            };

            // Combines the base URL, the resource path and the incidentId query parameter in one
            // call.
            var url = BuildUrlWithQueryParameters(connectionManager.BaseURL, APIUrlResource.GetMapAreasByIncident, values);
            // The request is wrapped in a lambda, so it only starts when ExecuteApiCall invokes
            // the delegate.
            return await ExecuteApiCall(() => httpRepository.GetAsync<List<MapArea>>(url, authToken, token));
        }

        /// <summary>
        /// Fetches a single map area by its id.
        /// </summary>
        public async Task<ApiResult<MapArea>> GetMapAreasbyId(Guid mapAreaId, string authToken, CancellationToken token)
        {
            var values = new Dictionary<string, string>{
                { "mapAreaId", mapAreaId.ToString() }
            };

            var url = BuildUrlWithQueryParameters(connectionManager.BaseURL, APIUrlResource.GetMapAreasById, values);
            // Same pattern as GetMapAreasbyIncidentId, but the response is one MapArea rather than
            // a list.
            return await ExecuteApiCall(() => httpRepository.GetAsync<MapArea>(url, authToken, token));
        }

        /// <summary>
        /// Creates a new map area on the server on behalf of creatorId.
        /// </summary>
        public async Task<ApiResult<MapArea>> CreateMapArea(MapArea area, Guid creatorId, string authToken, CancellationToken token)
        {
            var values = new Dictionary<string, string>{
                { "creatorId", creatorId.ToString() }
            };

            var url = BuildUrlWithQueryParameters(connectionManager.BaseURL, APIUrlResource.CreateMapArea, values);
            // The area goes in the POST body and creatorId in the query string, and the server's
            // MapArea is returned.
            return await ExecuteApiCall(() => httpRepository.PostAsync<MapArea>(url, area, authToken, token));
        }

        /// <summary>
        /// Sends an edited map area on behalf of modifierId.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateMapArea(MapArea area, Guid modifierId, string authToken, CancellationToken token)
        {
            var values = new Dictionary<string, string>{
                { "modifierId", modifierId.ToString() }
            };

            var url = BuildUrlWithQueryParameters(connectionManager.BaseURL, APIUrlResource.UpdateMapArea, values);
            // PUT returns only a bool, so the caller gets no updated MapArea back.
            return await ExecuteApiCall(() => httpRepository.PutAsync<bool>(url, area, authToken, token));
        }

        /// <summary>
        /// Deletes a map area on behalf of deleterId.
        /// </summary>
        public async Task<ApiResult<bool>> DeleteMapArea(Guid mapAreaId, Guid deleterId, string authToken, CancellationToken token)
        {
            // A DELETE sends no body, so both ids travel as query parameters.
            var values = new Dictionary<string, string>{
                { "mapAreaId", mapAreaId.ToString() },
                { "deleterId", deleterId.ToString() }
            };

            var url = BuildUrlWithQueryParameters(connectionManager.BaseURL, APIUrlResource.DeleteMapArea, values);
            // The result is a bool wrapped by ExecuteApiCall, like UpdateMapArea.
            return await ExecuteApiCall(() => httpRepository.DeleteAsync<bool>(url, authToken, token));
        }

        /// <summary>
        /// Overloads the HTTP UpdateMapArea by parameter list. A call with one MapAreaArgs reaches
        /// this empty virtual handler, not the PUT request.
        /// </summary>
        public virtual async Task UpdateMapArea(MapAreaArgs AreaArgs)
        {
        }
    }
}
