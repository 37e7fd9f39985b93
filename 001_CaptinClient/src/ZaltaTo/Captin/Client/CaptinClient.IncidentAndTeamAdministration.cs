using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using Models.Lead;
using ZaltaTo.Captin.Client.Services;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Configuration;
using ZaltaTo.Captin.Models.Incident;
using ZaltaTo.Captin.Models.Interface;
using ZaltaTo.Captin.Models.Notifications;
using ZaltaTo.Captin.Models.Permissions;
using ZaltaTo.Captin.Models.Resources;
using ZaltaTo.Captin.Models.Team;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client
{
    /// <summary>
    /// Captin client to handle API request and response
    /// </summary>
    public partial class CaptinClient : BaseRepository, ICaptinClient, IHubClient
    {
        #region Public Methods

        /// <summary>
        /// Get active incidents list by agent
        /// </summary>
        /// <param name="officerId">agent id</param>
        /// <param name="isAppAdmin">loggedin agent is app admin or not</param>
        /// <param name="isAgencyAdmin">loggedin agent is agency admin or not</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="skip">records to skip</param>
        /// <param name="take">records to take</param>
        /// <param name="token">cancellation token</param>
        /// <param name="searchText">search text to filter data</param>
        /// <returns>list of active incidents</returns>
        public async Task<ApiResult<List<Incident>>> GetActiveIncidentsByOfficerId(Guid officerId, bool isAppAdmin, bool isAgencyAdmin, string authToken, int skip, int take, CancellationToken token, string searchText = null)
        {
            // The keys are the query parameter names the server reads, so they must match its
            // spelling exactly. The collection initializer calls Add, so a repeated key throws
            // ArgumentException when the method runs instead of replacing the earlier entry.
            // Booleans go out as "True" or "False", and a Guid goes out in its 36-character
            // hyphenated form.
            var queryString = new Dictionary<string, string>
            {
                { "officerId", officerId.ToString() },
                { "isAppAdmin", isAppAdmin.ToString() },
                { "isAgencyAdmin", isAgencyAdmin.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText }
            };

            // BaseURL is read from connectionManager on every call, so a changed base address
            // applies from the next request without rebuilding the client.
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetActiveIncidents);
            // The parameters are appended to the finished endpoint URL, and the result replaces
            // the bare endpoint in url.
            url = GetQueryStringUrl(queryString, url);
            // The request token is handed straight to the repository, and the outcome comes back
            // wrapped in ApiResult rather than as a bare list.
            return await httpRepository.GetAsync<List<Incident>>(url, authToken, token);
        }

        /// <summary>
        /// Get InActive incidents list by agent
        /// </summary>
        /// <param name="officerId">agent id</param>
        /// <param name="isAppAdmin">loggedin agent is app admin or not</param>
        /// <param name="isAgencyAdmin">loggedin agent is agency admin or not</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="skip">records to skip</param>
        /// <param name="take">records to take</param>
        /// <param name="token">cancellation token</param>
        /// <param name="searchText">search text to filter data</param>
        /// <returns>list of inactive incidents</returns>
        public async Task<ApiResult<List<Incident>>> GetInActiveIncidentsByOfficerId(Guid officerId, bool isAppAdmin, bool isAgencyAdmin, string authToken, int skip, int take, CancellationToken token, string searchText = null)
        {
            // This parameter set is identical to the active-incident query; only the endpoint
            // differs. A parameter added to one of the two calls has to be added to the other as
            // well.
            var queryString = new Dictionary<string, string>
            {
                { "officerId", officerId.ToString() },
                { "isAppAdmin", isAppAdmin.ToString() },
                { "isAgencyAdmin", isAgencyAdmin.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetInActiveIncidents);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<List<Incident>>(url, authToken, token);
        }

        /// <summary>
        /// Get specific incident by incident id
        /// </summary>
        /// <param name="incidentId">incident id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <param name="skip">number of record to skip</param>
        /// <param name="take">number of records to take</param>
        /// <returns>current incident</returns>
        public async Task<ApiResult<Incident>> GetCurrentIncident(Guid incidentId, string authToken, CancellationToken token,int skip = 0, int take = 0)
        {
            // skip and take are always sent, even at their default of 0, so a call that omits them
            // still produces skip=0 and take=0 in the URL.
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                { "skip", skip.ToString()},
                { "take", take.ToString()},
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetCurrentIncident);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<Incident>(url, authToken, token);
        }

        /// <summary>
        /// Update notification to seen status (called when user open notifications)
        /// </summary>
        /// <param name="notification">notification</param>
        /// <param name="agentId">agent id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> UpdateNotificationToSeen(Notification notification, Guid agentId, string authToken, CancellationToken token)
        {
            // The agent id goes out as Guid text, and the notification itself is also posted whole
            // as the request body below.
            var queryString = new Dictionary<string, string>
            {
                { "notification", notification.ToString() },
                { "agentId", agentId.ToString()}
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.UpdateNotificationToSeen);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PostAsync<bool>(url, notification, authToken, token);
        }

        /// <summary>
        /// Update Tipline Operator Instructions text to a specific incident
        /// </summary>
        /// <param name="incidentId">incident id</param>
        /// <param name="agencyId">agency id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <param name="tiplineOperatorInstructions">tipline operator instructions text</param>
        /// <returns>true/false, according to successfully updated or not</returns>
        public async Task<ApiResult<bool>> UpdateTiplineOperatorInstructionsText(Guid incidentId, Guid agencyId, string tiplineOperatorInstructions, string authToken, CancellationToken token)
        {
            // The instructions text travels in the query string, not in the body, which is why the
            // PUT below sends no content. A null text is still added, because a Dictionary accepts
            // null values.
            var queryString = new Dictionary<string, string>
            {
                { "tipLineOperatorInstructions", tiplineOperatorInstructions },
                { "incidentId", incidentId.ToString() },
                { "agencyId", agencyId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.UpdateTipInstructions);
            url = GetQueryStringUrl(queryString, url);
            // Content is null because every value this update needs is already in the query
            // string.
            return await httpRepository.PutAsync<bool>(url, content: null, authToken: authToken, cancellationToken: token);
        }

        /// <summary>
        /// Update Tipline Operator Marquee text to a specific incident
        /// </summary>
        /// <param name="incidentId">incident id</param>
        /// <param name="agencyId">agency id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <param name="tiplineOperatorMarqueeText">tipline operator marquee text</param>
        /// <returns>true/false, according to successfully updated or not</returns>
        public async Task<ApiResult<bool>> UpdateTiplineOperatorMarqueeText(Guid incidentId, Guid agencyId, string tiplineOperatorMarqueeText, string authToken, CancellationToken token)
        {
            // As with the instructions update, the marquee text goes in the query string and the
            // PUT carries no content. A null text is still added as an entry.
            var queryString = new Dictionary<string, string>
            {
                { "tipLineOperatorMarqueeText", tiplineOperatorMarqueeText },
                { "incidentId", incidentId.ToString() },
                { "agencyId", agencyId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.UpdateMarquee);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PutAsync<bool>(url, content: null, authToken: authToken, cancellationToken: token);
        }

        /// <summary>
        /// Check Incident name exist or not
        /// </summary>
        /// <param name="agencyId">agency id</param>
        /// <param name="incidentId">incident id</param>
        /// <param name="incidentName">incident name to search</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancelation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> CheckIncidentNameExist(Guid agencyId, long incidentId, string incidentName, string authToken, CancellationToken token)
        {
            // Unlike every other incident id in this file, incidentId here is a long rather than a
            // Guid, so it is sent as plain digits; for example, 42 becomes "42".
            var queryString = new Dictionary<string, string>
            {
                { "agencyId", agencyId.ToString() },
                { "incidentName", incidentName },
                { "incidentId", incidentId.ToString() },
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckIncidentNameExist);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<bool>(url, authToken, token);
        }

        /// <summary>
        /// Create new Investigative Lead
        /// </summary>
        /// <param name="lead">lead to create</param>
        /// <param name="creatorId">creator id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancelation token</param>
        /// <returns>created lead</returns>
        public async Task<ApiResult<InvestigativeLead>> CreateInvestigativeLead(InvestigativeLead lead, System.Guid creatorId, string authToken, CancellationToken token)
        {
            // Only the creator id goes in the query string. The lead is the POST body, and the
            // result is the lead as the server returns it.
            var queryString = new Dictionary<string, string> {
                { "creatorId", creatorId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CreateInvestigativeLead);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PostAsync<InvestigativeLead>(url, lead, authToken, token);
        }
        
        /// <summary>
        /// Update Investigative Lead
        /// </summary>
        /// <param name="lead">lead to update</param>
        /// <param name="editorId">editor id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <param name="isReopen">lead to be reopen or not</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> UpdateInvestigativeLead(InvestigativeLead lead, Guid editorId, string authToken, CancellationToken token, bool isReopen = false)
        {
            // isReopen defaults to false and is always sent, so it reads "False" unless the caller
            // asks for a reopen.
            var queryString = new Dictionary<string, string>
            {
                { "editorId", editorId.ToString() },
                { "isReopen", isReopen.ToString() },
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.UpdateInvestigativeLead);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PutAsync<bool>(url, lead, authToken, token);
        }
        
        /// <summary>
        /// Delete lead
        /// </summary>
        /// <param name="leadId">lead id to be delete</param>
        /// <param name="deletingAgentId">agent who performing delete operation</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> DeleteInvestigativeLead(Guid leadId, Guid deletingAgentId, string authToken, CancellationToken token)
        {
            // Both ids identify the delete; the request has no body.
            var queryString = new Dictionary<string, string>
            {
                { "leadId", leadId.ToString() },
                { "deletingAgentId", deletingAgentId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.DeleteInvestigativeLead);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }

        /// <summary>
        /// Assign Leads to Investigative Team
        /// </summary>
        /// <param name="leadId">lead to be assigned to team</param>
        /// <param name="isReassign">reassign lead or not</param>
        /// <param name="team">investigative team</param>
        /// <param name="editorId">editor id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> AssignLeadToInvestigativeTeam(Guid leadId, bool isReassign,  InvestigativeTeam team, Guid editorId, string authToken, CancellationToken token)
        {
            // The lead, the reassign flag and the editor go in the query string, while the team
            // object is the PUT body.
            var queryString = new Dictionary<string, string>
            {
                { "leadId", leadId.ToString() },
                { "isReassign", isReassign.ToString() },
                { "editorId",  editorId.ToString()},
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.AssignLeadToTeam);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PutAsync<bool>(url, team, authToken, token);
        }

        /// <summary>
        /// Remove lead from team
        /// </summary>
        /// <param name="leadId">Id of lead that needs to be deleted</param>
        /// <param name="teamId">Id of team from which lead needs to be remove</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> RemoveLeadFromInvestigativeTeam(Guid leadId, Guid teamId, string authToken, CancellationToken token)
        {
            // The lead and the team are named only by id, so the PUT below has no body.
            var queryString = new Dictionary<string, string>
            {
                { "leadId", leadId.ToString() },
                { "teamId", teamId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.RemoveLeadFromTeam);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PutAsync<bool>(url, content: null, authToken: authToken, cancellationToken: token);
        }

        /// <summary>
        /// Get lead by lead id
        /// </summary>
        /// <param name="leadId">lead id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>lead</returns>
        public async Task<ApiResult<InvestigativeLead>> GetLeadByLeadId(Guid leadId, string authToken, CancellationToken token)
        {
            // The only parameter is the lead id.
            var queryString = new Dictionary<string, string> {
                { "leadId", leadId.ToString() } };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetLeadByLeadId);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<InvestigativeLead>(url, authToken, token);
        }
        
        /// <summary>
        /// Create investigative team
        /// </summary>
        /// <param name="team">team to be created</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>created team</returns>
        public async Task<ApiResult<InvestigativeTeam>> CreateInvestigativeTeamAsync(InvestigativeTeam team, string authToken, CancellationToken token)
        {
            // The empty dictionary is still passed through GetQueryStringUrl, so this method
            // builds its URL the same way as the rest; the team travels only as the body.
            var queryString = new Dictionary<string, string>();
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CreateInvestigativeTeam);
            url = GetQueryStringUrl(queryString, url);
            // The result is the team as the server returns it after creation.
            return await httpRepository.PostAsync<InvestigativeTeam>(url, team, authToken, token);
        }
        
        /// <summary>
        /// Update investigative team
        /// </summary>
        /// <param name="team">team to update</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> UpdateInvestigativeTeamAsync(InvestigativeTeam team, string authToken, CancellationToken token)
        {
            // No query parameters are sent; the whole team object is the PUT body.
            var queryString = new Dictionary<string, string>();
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.UpdateInvestigativeTeam);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PutAsync<bool>(url, team, authToken, token);
        }
        
        /// <summary>
        /// Delete investigative team
        /// </summary>
        /// <param name="teamId">id of team to be delete</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> DeleteInvestigativeTeamAsync(Guid teamId, string authToken, CancellationToken token)
        {
            // Only the team id is sent, and the delete has no body.
            var queryString = new Dictionary<string, string>
            {
                { "teamId", teamId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.DeleteInvestigativeTeam);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }

        /// <summary>
        /// Assign officers to investigative team
        /// </summary>
        /// <param name="team">team to add/update officers</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> AssignOfficersToInvestigativeTeamAsync(InvestigativeTeam team, string authToken, CancellationToken token)
        {
            // The whole team object is the PUT body, not a separate list of officer ids.
            var queryString = new Dictionary<string, string>();
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.AssignOfficersToTeam);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PutAsync<bool>(url, team, authToken, token);
        }
        
        /// <summary>
        /// Remove officer from investigative team
        /// </summary>
        /// <param name="team">team to remove officers</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> RemoveOfficersFromInvestigativeTeamAsync(InvestigativeTeam team, string authToken, CancellationToken token)
        {
            // Removal is a PUT of the whole team object rather than a DELETE, and no query
            // parameters are added.
            var queryString = new Dictionary<string, string>();
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.RemoveOfficersFromTeam);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PutAsync<bool>(url, team, authToken, token);
        }
        
        /// <summary>
        /// Remove all officers from investigative team
        /// </summary>
        /// <param name="teamId">id of team to remove all officers</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> DisbandAllOfficersFromInvestigativeTeamAsync(Guid teamId, string authToken, CancellationToken token)
        {
            // Only the team id is sent, and the PUT has no body.
            var queryString = new Dictionary<string, string>
            {
                { "teamId", teamId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.RemoveAllOfficersFromTeam);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PutAsync<bool>(url, content: null, authToken: authToken, cancellationToken: token);
        }
        
        /// <summary>
        /// Get all configuration teams
        /// </summary>
        /// <param name="agencyId">agency id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="skip">records to skip</param>
        /// <param name="take">records to take</param>
        /// <param name="token">cancellation token</param>
        /// <param name="searchText">search text to filter data</param>
        /// <returns>list of teams</returns>
        public async Task<ApiResult<List<AgencyTeam>>> GetAllConfigurationTeams(Guid agencyId, string authToken, int skip, int take, CancellationToken token, string searchText = null)
        {
            // These are the same paging parameters as the incident lists, with searchText again
            // added even when null.
            var queryString = new Dictionary<string, string>
            {
                { "agencyId", agencyId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText }
                
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetAgencyConfigurationTeams);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<List<AgencyTeam>>(url, authToken, token);
        }

        /// <summary>
        /// Add configuration agency team
        /// </summary>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <param name="agencyTeam">agency team to be add</param>
        /// <param name="agentId">agent id</param>
        /// <returns>added agency team</returns>
        public async Task<ApiResult<AgencyTeam>> AddConfigurationAgencyTeam(AgencyTeam agencyTeam, Guid agentId, string authToken, CancellationToken token)
        {
            // The agent id goes in the query string, and the agency team is the POST body.
            var queryString = new Dictionary<string, string>()
            {
                {  "agentId", agentId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.AddAgencyTeamConfiguration);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PostAsync<AgencyTeam>(url, agencyTeam, authToken, token);
        }
        
        /// <summary>
        /// Update agency team configuration
        /// </summary>
        /// <param name="updatedAgencyTeam">team to update</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>updated agency team</returns>
        public async Task<ApiResult<AgencyTeam>> UpdateAgencyTeamConfiguration(AgencyTeam updatedAgencyTeam, string authToken, CancellationToken token)
        {
            // No query parameters are sent. The result is the updated team as the server returns
            // it, not a bool.
            var queryString = new Dictionary<string, string>();
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.UpdateAgencyTeamConfiguration);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PutAsync<AgencyTeam>(url, updatedAgencyTeam, authToken, token);
        }
        
        /// <summary>
        /// Delete agency team configuration
        /// </summary>
        /// <param name="agencyTeamId">agency team id to be delete</param>
        /// <param name="deletingAgentId">agent id wo is performing delete operation</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> DeleteAgencyTeamConfiguration(Guid agencyTeamId, Guid deletingAgentId, string authToken, CancellationToken token)
        {
            // Both ids are required for the delete; the request has no body.
            var queryString = new Dictionary<string, string>
            {
                { "agencyTeamId", agencyTeamId.ToString() },
                { "deletingAgentId", deletingAgentId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.DeleteConfigurationTeams);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }
        
        /// <summary>
        /// Get all Sent Agency Invites
        /// </summary>
        /// <param name="agencyId">agency id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="skip">records to skip</param>
        /// <param name="take">records to take</param>
        /// <param name="token">cancellation token</param>
        /// <param name="searchText">sarch text to filter data</param>
        /// <returns>list of sent invites</returns>
        public async Task<ApiResult<List<InviteAgency>>> GetSentAgencyInvites(Guid agencyId, string authToken, int skip, int take, CancellationToken token, string searchText = null)
        {
            // skip and take are required here and are sent as decimal text; for example, 20 and 10
            // become "20" and "10".
            var queryString = new Dictionary<string, string>
            {
                { "agencyId", agencyId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetSentAgencyInvites);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<List<InviteAgency>>(url, authToken, token);
        }

        /// <summary>
        /// Get all Received Agency Inveite
        /// </summary>
        /// <param name="agencyId">agency id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="skip">records to skip</param>
        /// <param name="take">records to take</param>
        /// <param name="token">cancellation token</param>
        /// <param name="searchText">search text to filter data</param>
        /// <returns>list of received invites</returns>
        public async Task<ApiResult<List<InviteAgency>>> GetReceivedAgencyInvites(Guid agencyId, string authToken, int skip, int take, CancellationToken token, string searchText = null)
        {

            // This parameter set is identical to the sent-invites query; only the endpoint
            // differs.
            var queryString = new Dictionary<string, string>
            {
                { "agencyId", agencyId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetReceivedAgencyInvites);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<List<InviteAgency>>(url, authToken, token);
        }

        /// <summary>
        /// Update Agency Invite Status
        /// </summary>
        /// <param name="inviteAgency">invite agency</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        public async Task<ApiResult<InviteAgency>> UpdateAgencyInviteStatus(InviteAgency inviteAgency, string authToken, CancellationToken token)
        {
            // The invite is the PUT body, and the result is the invite as the server returns it.
            var queryString = new Dictionary<string, string>();
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.UpdateAgencyInviteStatus);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PutAsync<InviteAgency>(url, inviteAgency, authToken, token);
        }

        /// <summary>
        /// Send new Invitation to Agency
        /// </summary>
        /// <param name="inviteAgency">invite agency</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="cancellationToken">cancellation tocken</param>
        /// <returns>invite agency</returns>
        public async Task<ApiResult<InviteAgency>> SendInvitation(InviteAgency inviteAgency, string authToken, CancellationToken cancellationToken)
        {
            var queryString = new Dictionary<string, string>
            {
                { "inviteAgency", inviteAgency.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.SendInvitation);
            url = GetQueryStringUrl(queryString, url);
            // The invite is also posted whole as the request body.
            return await httpRepository.PostAsync<InviteAgency>(url, inviteAgency, authToken: authToken, cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Update notification status for agency invites 
        /// </summary>
        /// <param name="notification">notification</param>
        /// <param name="agentId">agent id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> UpdateAgencyInvitesNotification(Notification notification, Guid agentId, string authToken, CancellationToken token)
        {
            // The agent id goes out as Guid text, and the notification is posted whole as the
            // request body below.
            var queryString = new Dictionary<string, string>
            {
                { "notificationList", notification.ToString() },
                { "agentId", agentId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.UpdateAgencyInvitesNotification);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PostAsync<bool>(url, notification, authToken, token);
        }

        /// <summary>
        /// Create new Configuration Template
        /// </summary>
        /// <param name="configurationTemplate">Configuration Template</param>
        /// <param name="creatorId">Creator Id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>created configuration template</returns>
        public async Task<ApiResult<ConfigurationTemplate>> CreateConfigurationTemplate(ConfigurationTemplate configurationTemplate, Guid creatorId, string authToken, CancellationToken token)
        {
            // Only the creator id goes in the query string; the template is the POST body.
            var queryString = new Dictionary<string, string>
            {
                { "creatorId", creatorId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CreateConfigurationTemplate);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PostAsync<ConfigurationTemplate>(url, configurationTemplate, authToken, token);
        }

        /// <summary>
        /// Update configuration template
        /// </summary>
        /// <param name="configurationTemplate">configuration template</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> UpdateConfigurationTemplate(ConfigurationTemplate configurationTemplate, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>();
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.UpdateConfigurationTemplate);
            url = GetQueryStringUrl(queryString, url);
            // This update goes out as a POST, while the team, role and lead updates in this file
            // use PUT. The endpoint has to accept the verb used here.
            return await httpRepository.PostAsync<bool>(url, configurationTemplate, authToken, token);
        }

        /// <summary>
        /// Delete configuration template
        /// </summary>
        /// <param name="configurationTemplateId">configuration template id</param>
        /// <param name="deletingAgentId">agent id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> DeleteConfigurationTemplate(Guid configurationTemplateId, Guid deletingAgentId, string authToken, CancellationToken token)
        {
            // Both ids identify the delete; the request has no body.
            var queryString = new Dictionary<string, string>
            {
                { "configurationTemplateId", configurationTemplateId.ToString() },
                { "deletingAgentId", deletingAgentId.ToString() },
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.DeleteConfigurationTemplate);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }

        /// <summary>
        /// Get all configuration templates
        /// </summary>
        /// <param name="agencyId">agency id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="skip">number of record to skip</param>
        /// <param name="take">number of records to take</param>
        /// <param name="token">cancellation token</param>
        /// <param name="searchText">search text to filter data</param>
        /// <returns>list of all templates</returns>
        public async Task<ApiResult<List<ConfigurationTemplate>>> GetConfigurationTemplates(Guid agencyId, string authToken, CancellationToken token, int skip = 0, int take = 0, string searchText = null)
        {
            // Here skip and take are optional, default to 0 and come after the token. In the
            // incident lists they are required and come before it, so positional calls differ
            // between the two.
            var queryString = new Dictionary<string, string>
            {
                { "agencyId", agencyId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetTemplates);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<List<ConfigurationTemplate>>(url, authToken, token);
        }

        /// <summary>
        /// Create new role in permission
        /// </summary>
        /// <param name="userRole">user role</param>
        /// <param name="agencyId">agency Id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>user role</returns>
        public async Task<ApiResult<Role>> CreateRole(Role userRole, Guid agencyId, string authToken, CancellationToken token)
        {
            // The agency id goes in the query string, and the role is the POST body.
            var queryString = new Dictionary<string, string>
            {
                { "agencyId", agencyId.ToString() },
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CreateCustomRole);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PostAsync<Role>(url, userRole, authToken, token);
        }

        /// <summary>
        /// Get all list of Custom Role
        /// </summary>
        /// <param name="agencyAgentId">agency agent id</param>
        /// <param name="isAppAdmin">app admin or not</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="skip">number of record to skip</param>
        /// <param name="take">number of records to take</param>
        /// <param name="token">cancellation token</param>
        /// <returns>list of roles</returns>
        public async Task<ApiResult<List<Role>>> GetCustomRoles(Guid agencyAgentId, bool isAppAdmin, string authToken, CancellationToken token, int skip = 0, int take = 0)
        {
            // skip and take are sent even at their default of 0. isAppAdmin goes out as "True" or
            // "False".
            var queryString = new Dictionary<string, string>
            {
                { "agencyAgentId", agencyAgentId.ToString() },
                { "isAppAdmin", isAppAdmin.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetCustomRoles);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<List<Role>>(url, authToken, token);
        }

        /// <summary>
        /// Get role by role id
        /// </summary>
        /// <param name="roleId">role id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>role</returns>
        public async Task<ApiResult<Role>> GetCustomRoleByRoleId(Guid roleId, string authToken, CancellationToken token)
        {
            // The only parameter is the role id.
            var queryString = new Dictionary<string, string>
            {
                { "roleId", roleId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetRoleById);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<Role>(url, authToken, token);
        }

        /// <summary>
        /// Delete role in permission
        /// </summary>
        /// <param name="userRoleId">user role id</param>
        /// <param name="deletingAgentId">id of agent performing delete</param>
        /// <param name="agencyId">agenecy id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> DeleteCustomRole(Guid userRoleId, Guid deletingAgentId, Guid agencyId, string authToken, CancellationToken token)
        {
            // All three ids are sent with the delete; the request has no body.
            var queryString = new Dictionary<string, string>
            {
                { "userRoleId", userRoleId.ToString() },
                { "deletingAgentId", deletingAgentId.ToString() },
                { "agencyId", agencyId.ToString() },
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.DeleteCustomRole);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }

        /// <summary>
        /// Update role in permission
        /// </summary>
        /// <param name="userRole">user role</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> UpdateRole(Role userRole, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string> {
                { "userRole", userRole.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.UpdateRole);
            url = GetQueryStringUrl(queryString, url);
            // The role object is the PUT body.
            return await httpRepository.PutAsync<bool>(url, userRole, authToken, token);
        }

        /// <summary>
        /// Check invite agency sent or not
        /// </summary>
        /// <param name="inviteAgency">agency invite</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>true/false</returns>
        public async Task<ApiResult<bool>> CheckInviteSent(InviteAgency inviteAgency, string authToken, CancellationToken token)
        {
            // The check is a POST so that the whole invite can be sent as the body; the empty
            // dictionary adds no parameters of its own.
            var queryString = new Dictionary<string, string> {  };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckAgencyInviteSent);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.PostAsync<bool>(url, inviteAgency, authToken, token);
        }

        /// <summary>
        /// Get team by team id
        /// </summary>
        /// <param name="teamId">team id</param>
        /// <param name="authToken">authentication token</param>
        /// <param name="token">cancellation token</param>
        /// <returns>agency team</returns>
        public async Task<ApiResult<AgencyTeam>> GetCongigurationTeamById(Guid teamId, string authToken, CancellationToken token)
        {
            // The only parameter is the team id.
            var queryString = new Dictionary<string, string>
            {
                { "teamId", teamId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetTeamById);
            url = GetQueryStringUrl(queryString, url);
            return await httpRepository.GetAsync<AgencyTeam>(url, authToken, token);
        }

        #endregion
    }
}
