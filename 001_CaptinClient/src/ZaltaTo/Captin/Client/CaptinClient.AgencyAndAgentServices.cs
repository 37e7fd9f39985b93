/*
 * Wraps server endpoints for tips, tip keywords, agent location, accounts, agencies, persons,
 * agents, briefs and incidents as async methods of the partial CaptinClient. All but GetDummyToken
 * follow one path. Each fills a string dictionary with query parameters, resolves an
 * APIUrlResource endpoint against connectionManager.BaseURL through MainSiteUrl, and appends the
 * parameters with GetQueryStringUrl. It then passes the URL, an optional body object, the caller's
 * auth token and cancellation token to one httpRepository verb method. The methods only read
 * connectionManager and httpRepository and never assign them. Results return as ApiResult
 * wrappers, except GetDummyToken, which returns the bare Data string.
 */
using ZaltaTo.Captin.Client.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Client.Services.Interface;
using ZaltaTo.Captin.Models.Incident;

namespace ZaltaTo.Captin.Client
{
    public partial class CaptinClient : BaseRepository, ICaptinClient, IHubClient
    {
        #region  Tip Services

        /// <summary>
        /// Closes a tip with a PUT that has no body, so tipId, closeComment and tipStatus all
        /// travel as query values, and the awaited reply is a bool wrapped in ApiResult.
        /// </summary>
        public async Task<ApiResult<bool>> CloseTipAsync(Guid tipId, Models.Lead.TipStatus tipStatus, string closeComment, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues.Add("tipId", tipId.ToString());
            // closeComment may be null: Dictionary.Add accepts a null value, so no exception is
            // raised here and the null is handed on to GetQueryStringUrl as it stands.
            keyValues.Add("closeComment", closeComment);
            // Enum ToString gives the member name rather than its number, so the status is sent as
            // text; a value with no named member would come out as digits instead.
            keyValues.Add("tipStatus", tipStatus.ToString());

            // MainSiteUrl combines the configured base address with the endpoint path from
            // APIUrlResource, and the query string is appended to that result in the next step.
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.CloseTip);

            url = GetQueryStringUrl(keyValues, url);

            // null is passed as the body because every input for this call already sits in the
            // query string.
            return await httpRepository.PutAsync<bool>(url, null, authToken, token);
        }

        #endregion Tip Services

        #region  Keyword Services

        
        /// <summary>
        /// Reads all keywords for one agency with a GET, so agencyId can only travel in the query,
        /// in the default hyphenated Guid text form.
        /// </summary>
        public async Task<ApiResult<List<Models.Tips.Keyword>>> GetAllTipKeywordsAsync(Guid agencyId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues.Add("agencyId", agencyId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllTipKeywords);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.GetAsync<List<Models.Tips.Keyword>>(url, authToken, token);
        }
        
        /// <summary>
        /// Creates a keyword by POSTing the keyword object as the body. The dictionary stays empty,
        /// so this method adds no query values, and the reply carries the keyword as the server
        /// stored it.
        /// </summary>
        public async Task<ApiResult<Models.Tips.Keyword>> CreateTipKeywordAsync(Models.Tips.Keyword keyword, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.CreateTipKeyword);
            url = GetQueryStringUrl(keyValues, url);
            return await httpRepository.PostAsync<Models.Tips.Keyword>(url, keyword, authToken, token);
        }

        /// <summary>
        /// Same pattern as CreateTipKeywordAsync, but it uses PUT on the UpdateTipKeyword endpoint.
        /// The whole keyword object is the body, and no query values are added.
        /// </summary>
        public async Task<ApiResult<Models.Tips.Keyword>> UpdateTipKeywordAsync(Models.Tips.Keyword keyword, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.UpdateTipKeyword);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PutAsync<Models.Tips.Keyword>(url, keyword, authToken, token);
        }

        /// <summary>
        /// A DELETE request carries no body here, so the keyword id, the id of the agent doing the
        /// delete and the agency id must all go into the query string.
        /// </summary>
        public async Task<ApiResult<bool>> DeleteTipKeywordAsync(Guid keywordId, Guid deletingAgentId, Guid agencyId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues.Add("keywordId", keywordId.ToString());
            keyValues.Add("deletingAgentId", deletingAgentId.ToString());
            keyValues.Add("agencyId", agencyId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.DeleteTipKeyword);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }
        #endregion Keyword Services

        #region Dashboard Services

        /// <summary>
        /// Sends the agent's position as a LocationArgs body with PUT. Its argument type comes from
        /// the Messages namespace rather than Models, and the reply is only a bool.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateAgentCurrentLocation(Messages.CaptinMessageArgs.LocationArgs locationArgs, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            var url = MainSiteUrl(connectionManager.BaseURL,
                Models.Resources.APIUrlResource.UpdateAgentLocation);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PutAsync<bool>(url, locationArgs, authToken, token);
        }

        #endregion Dashboard Services

        #region Account service

        /// <summary>
        /// Fetches a token string from a fixed path on a base URL given by the caller, not on
        /// connectionManager.BaseURL. Being virtual, subclasses may replace how the token is
        /// obtained.
        /// </summary>
        public virtual async Task<string> GetDummyToken(string baseURL)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            // The path is a literal here, not an APIUrlResource entry, so changes to the resource
            // table do not reach this call.
            string url = MainSiteUrl(baseURL, "api/account/token"); //Static API Name
            url = GetQueryStringUrl(keyValues, url);

            // No auth token is sent (null). The cancellation token comes from a new
            // CancellationTokenSource that nothing else holds, so the caller has no way to cancel
            // this request.
            var result = await httpRepository.GetAsync<string>(url, null,new CancellationTokenSource().Token);
            // Only Data is returned, so the ApiResult wrapper itself never leaves this method.
            return result.Data;
        }
        #endregion Account Service

        #region Agency Service

        /// <summary>
        /// The new agency is the POST body while creatorId rides in the query. The reply wraps the
        /// created agency as the server returns it.
        /// </summary>
        public async Task<ApiResult<Models.Agency.Agency>> CreateNewAgency(Models.Agency.Agency agency, Guid creatorId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("creatorId", creatorId.ToString());
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.CreateNewAgency);
            url = GetQueryStringUrl(keyValues, url);
            return await httpRepository.PostAsync<Models.Agency.Agency>(url, agency, authToken, token);
        }

        /// <summary>
        /// PUTs the whole agency object and names the editing agent in the query as updatedAgentId.
        /// The reply is only a bool, so callers do not get the stored agency back.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateAgency(Models.Agency.Agency agency, Guid updatedAgentId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("updatedAgentId", updatedAgentId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.UpdateAgency);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PutAsync<bool>(url, agency, authToken, token);
        }
        /// <summary>
        /// Unlike the keyword, brief and incident deletes, only the agency id is sent here; no id
        /// of the deleting agent goes with the request.
        /// </summary>
        public async Task<ApiResult<bool>> DeleteAgency(Guid agencyId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("agencyId", agencyId.ToString());
            
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.DeleteAgency);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }

        /// <summary>
        /// isAllAgency goes out as bool text, e.g. true becomes "True". The active and inactive
        /// variants differ only in the APIUrlResource entry they target.
        /// </summary>
        public async Task<ApiResult<List<Models.Agency.Agent>>> GetActiveAgentsByAgency(Guid agencyId,bool isAllAgency, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("agencyId", agencyId.ToString());
            keyValues.Add("isAllAgency", isAllAgency.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetActiveAgentsByAgency);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.GetAsync<List<Models.Agency.Agent>>(url, authToken, token);
        }

        /// <summary>
        /// Mirror of GetActiveAgentsByAgency; the same two query values go to the
        /// GetInActiveAgentsByAgency endpoint instead.
        /// </summary>
        public async Task<ApiResult<List<Models.Agency.Agent>>> GetInActiveAgentsByAgency(Guid agencyId, bool isAllAgency, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("agencyId", agencyId.ToString());
            keyValues.Add("isAllAgency", isAllAgency.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetInActiveAgentsByAgency);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.GetAsync<List<Models.Agency.Agent>>(url, authToken, token);
        }

        /// <summary>
        /// Sends the agent id and the online flag through GetAsync. For example, an agent going
        /// offline is sent as isOnline="False", and the reply is a bool.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateOnlineStatus(Guid agentId, bool isOnline, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues.Add("agentId", agentId.ToString());
            keyValues.Add("isOnline", isOnline.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.UpdateAgentOnlineStatus);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.GetAsync<bool>(url, authToken, token);
        }

        /// <summary>
        /// Paging values are always added even at their defaults of 0. For example, skip 40 and
        /// take 20 become the strings "40" and "20". searchText defaults to null and is still
        /// added, so its treatment is left to GetQueryStringUrl.
        /// </summary>
        public async Task<ApiResult<List<Models.Agency.Agency>>> GetAllAgencies(string authToken, CancellationToken cancellationToken, int skip=0, int take=0, string searchText = null)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues.Add("skip", skip.ToString());
            keyValues.Add("take", take.ToString());
            keyValues.Add("searchText", searchText);
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllAgencies);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.GetAsync<List<Models.Agency.Agency>>(url, authToken, cancellationToken);
        }

        /// <summary>
        /// Lists the teams of one agency with a GET; the agency id is the only query value.
        /// </summary>
        public async Task<ApiResult<List<Models.Configuration.AgencyTeam>>> GetAgencyTeams(Guid agencyId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues.Add("agencyId", agencyId.ToString());
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAgencyTeams);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.GetAsync<List<Models.Configuration.AgencyTeam>>(url, authToken, token);
        }
       

        #endregion Agency Service

        #region Person Services

        /// <summary>
        /// Posts an Agent object to the CreateNewPerson endpoint. It has the same shape and model
        /// as CreateNewAgent, and only the endpoint differs.
        /// </summary>
        public async Task<ApiResult<Models.Agency.Agent>> CreateNewPerson(Models.Agency.Agent person, Guid creatorAgentId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("creatorAgentId", creatorAgentId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.CreateNewPerson);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PostAsync<Models.Agency.Agent>(url, person, authToken, token);
        }
        #endregion Person Services

        #region Agent Services

        #region Agency Agent

        /// <summary>
        /// The agent object is the POST body and creatorAgentId is the only query value. The reply
        /// wraps the agent as the server created it.
        /// </summary>
        public async Task<ApiResult<Models.Agency.Agent>> CreateNewAgent(Models.Agency.Agent agent, Guid creatorAgentId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("creatorAgentId", creatorAgentId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.CreateNewAgent);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PostAsync<Models.Agency.Agent>(url, agent, authToken, token);
        }

        /// <summary>
        /// presentEmail goes in the query beside the edited agent body, together with the editor's
        /// id. A null presentEmail is accepted by Add and passed on.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateAgent(Models.Agency.Agent agent, string presentEmail, Guid editorId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("editorId", editorId.ToString());
            keyValues.Add("presentEmail", presentEmail);

            var url = MainSiteUrl(connectionManager.BaseURL,
                Models.Resources.APIUrlResource.UpdateAgent);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PutAsync<bool>(url, agent, authToken, token);
        }

        public async Task<ApiResult<UserInfo>> DeleteAgent(string emailId, Guid agentId,Guid agencyId,  Guid deletingAgentId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            // emailId must not be null here, because calling ToString on a null string throws
            // NullReferenceException before any request is built.
            keyValues.Add("emailId", emailId.ToString());
            keyValues.Add("agentId", agentId.ToString());
            keyValues.Add("agencyId", agencyId.ToString());
            keyValues.Add("deletingAgentId", deletingAgentId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.DeleteAgent);

            url = GetQueryStringUrl(keyValues, url);

            // The DELETE reply is a UserInfo rather than a bool, so callers receive user data back
            // from the removal.
            return await httpRepository.DeleteAsync<UserInfo>(url, authToken, token);
        }

        /// <summary>
        /// Besides agencyId, the paging values and the search text, incidentId is always sent, so
        /// every caller must supply a Guid for it. skip and take default to 0 and are added either
        /// way.
        /// </summary>
        public async Task<ApiResult<List<Models.Agency.Agent>>> GetAgencyAgents(Guid agencyId, Guid incidentId, string authToken, CancellationToken token,int skip=0, int take=0, string searchText = null)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("agencyId", agencyId.ToString());
            keyValues.Add("incidentId", incidentId.ToString());
            keyValues.Add("skip", skip.ToString());
            keyValues.Add("take", take.ToString());
            keyValues.Add("searchText", searchText);
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAgencyAgents);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.GetAsync<List<Models.Agency.Agent>>(url, authToken, token);
        }

        /// <summary>
        /// Agents under parent agency
        /// </summary>        
        public async Task<ApiResult<List<Models.Agency.Agent>>> GetAllAgencyAgents(Guid agencyId, string authToken, CancellationToken token)
        {
            // Same shape as GetAgencyAgents but with only agencyId; no incident, paging or search
            // values are sent.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("agencyId", agencyId.ToString());
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllAgencyAgents);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.GetAsync<List<Models.Agency.Agent>>(url, authToken, token);
        }

        /// <summary>
        /// The reply is a dictionary keyed by agent Guid, so a caller can look each requested agent
        /// up directly by its id.
        /// </summary>
        public async Task<ApiResult<Dictionary<Guid, Models.Agency.Agent>>> GetAgentsDetails(List<Guid> agentIds, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues.Add("agentIds", agentIds.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL,
                Models.Resources.APIUrlResource.GetAgentsDetails);

            url = GetQueryStringUrl(keyValues, url);

            // The id list travels as the POST body, which lets a list of any length go with one
            // request.
            return await httpRepository.PostAsync<Dictionary<Guid, Models.Agency.Agent>>(url, agentIds, authToken, token);
        }

        #endregion Agency Agent

        #region Application Admin Agent

        /// <summary>
        /// Here skip and take are required and come before the cancellation token, while searchText
        /// stays optional. Callers must follow this argument order, which differs from
        /// GetAllAgencies.
        /// </summary>
        public async Task<ApiResult<List<Models.Agency.Agent>>> GetAllAgents(string authToken, int skip, int take, CancellationToken token, string searchText = null)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues.Add("skip", skip.ToString());
            keyValues.Add("take", take.ToString());
            keyValues.Add("searchText", searchText);

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllAgents);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.GetAsync<List<Models.Agency.Agent>>(url, authToken, token);
        }

        public async Task<ApiResult<UserInfo>> DeleteUser(string email, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            // The email is sent under the key agentEmail, not under the argument's name, and it is
            // added as given, null included.
            keyValues.Add("agentEmail", email);
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.DeleteUser);
            url = GetQueryStringUrl(keyValues, url);
            return await httpRepository.DeleteAsync<UserInfo>(url, authToken, token);
        }

        /// <summary>
        /// One endpoint covers both locking and unlocking: isLocked picks the direction and is sent
        /// as "True" or "False". The agent, agency and editor ids go with it.
        /// </summary>
        public async Task<ApiResult<UserInfo>> LockorUnLockUser(string emailId, Guid agentId, Guid agencyId, bool isLocked,Guid editorId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("emailId", emailId);
            keyValues.Add("agentId", agentId.ToString());
            keyValues.Add("agencyId", agencyId.ToString());
            keyValues.Add("isLocked", isLocked.ToString());
            keyValues.Add("editorId", editorId.ToString());
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.LockorUnlockUser);
            url = GetQueryStringUrl(keyValues, url);
            // PUT with a null body, because every value is already in the query; the reply is a
            // UserInfo.
            return await httpRepository.PutAsync<UserInfo>(url, null, authToken, token);
        }
        
        /// <summary>
        /// Asks, via GET with only the email in the query, for the lock or delete status of one
        /// user, returned as UserInfo.
        /// </summary>
        public async Task<ApiResult<UserInfo>> CheckAgentDeleteOrLockStatus(string emailId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues.Add("emailId", emailId);

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.AgentlockOrDeleteStatus);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.GetAsync<UserInfo>(url, authToken, token);
        }

        #endregion Application Admin Agent

        #endregion Agent Services

        #region  Brief CRUD

        /// <summary>
        /// The brief is the POST body, while the owning incident id and the creator id ride in the
        /// query; the reply wraps the created brief.
        /// </summary>
        public async Task<ApiResult<Models.Brief.Brief>> CreateNewBrief(Models.Brief.Brief brief, Guid incidentId, Guid creatorId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("incidentId", incidentId.ToString());
            keyValues.Add("creatorId", creatorId.ToString());
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.CreateNewBrief);
            url = GetQueryStringUrl(keyValues, url);
            return await httpRepository.PostAsync<Models.Brief.Brief>(url, brief, authToken, token);
        }

        /// <summary>
        /// Sends the update object through PutAsync with only creatorId in the query, and returns
        /// the BriefUpdate in the reply.
        /// </summary>
        public async Task<ApiResult<Models.Brief.BriefUpdate>> CreateBriefUpdate(Models.Brief.BriefUpdate briefUpdate, Guid creatorId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("creatorId", creatorId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.CreateBriefUpdate);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PutAsync<Models.Brief.BriefUpdate>(url, briefUpdate, authToken, token);
        }

        /// <summary>
        /// Sends the edited brief through PostAsync with the editor's id in the query, and returns
        /// the brief in the reply.
        /// </summary>
        public async Task<ApiResult<Models.Brief.Brief>> UpdateBrief(Models.Brief.Brief brief, Guid editorId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("editorId", editorId.ToString());
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.UpdateBrief);
            url = GetQueryStringUrl(keyValues, url);
            return await httpRepository.PostAsync<Models.Brief.Brief>(url, brief, authToken, token);
        }

        /// <summary>
        /// Same pattern as UpdateBrief but for a single brief update, also sent through PostAsync
        /// with editorId in the query.
        /// </summary>
        public async Task<ApiResult<Models.Brief.BriefUpdate>> UpdateBriefUpdate(Models.Brief.BriefUpdate briefUpdate, Guid editorId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("editorId", editorId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.UpdateBriefUpdate);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PostAsync<Models.Brief.BriefUpdate>(url, briefUpdate, authToken, token);
        }

        /// <summary>
        /// Both ids go in the query because the DELETE carries no body; the reply is a bool.
        /// </summary>
        public async Task<ApiResult<bool>> DeleteBrief(Guid briefId, Guid deletingAgentId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("briefId", briefId.ToString());
            keyValues.Add("deletingAgentId", deletingAgentId.ToString());
            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.DeleteBrief);
            url = GetQueryStringUrl(keyValues, url);
            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }

        /// <summary>
        /// Mirrors DeleteBrief for one brief update, keyed by briefUpdateId together with the
        /// deleting agent's id.
        /// </summary>
        public async Task<ApiResult<bool>> DeleteBriefUpdate(Guid briefUpdateId, Guid deletingAgentId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("briefUpdateId", briefUpdateId.ToString());
            keyValues.Add("deletingAgentId", deletingAgentId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.DeleteBriefUpdate);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }

        #endregion Brief CRUD

        #region TORRERIO Incident Services

        /// <summary>
        /// Contract Resource for Creating TORRERIO Incident
        /// </summary>
        public async Task<ApiResult<Models.Incident.Incident>> CreateTORRERIOIncident(Models.Incident.Incident incident, Guid officerId, Guid templateId, string authToken, CancellationToken token)
        {
            // officerId and templateId go in the query while the incident itself is the POST body;
            // the reply wraps the created incident.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("officerId", officerId.ToString());
            keyValues.Add("templateId", templateId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.CreateTORRERIOIncident);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PostAsync<Models.Incident.Incident>(url, incident, authToken, token);
        }

        /// <summary>
        /// Updating TORRERIO Incident Information
        /// </summary>
        public async Task<ApiResult<Models.Incident.Incident>> UpdateTORRERIOIncident(Models.Incident.Incident incident, Guid editorId, bool isSelectTemplate,Guid templateId, string authToken, CancellationToken token)
        {
            // isSelectTemplate and templateId are sent together on every call, so templateId goes
            // out even when isSelectTemplate is false.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("editorId", editorId.ToString());
            keyValues.Add("isSelectTemplate", isSelectTemplate.ToString());
            keyValues.Add("templateId", templateId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.UpdateTORRERIOIncident);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PutAsync<Models.Incident.Incident>(url, incident, authToken, token);
        }

        /// <summary>
        /// Sends incidentId and deletingAgentId in the query to the DeleteIncident resource entry;
        /// the reply is a bool.
        /// </summary>
        public async Task<ApiResult<bool>> DeleteTORRERIOIncident(Guid incidentId, Guid deletingAgentId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("incidentId", incidentId.ToString());
            keyValues.Add("deletingAgentId", deletingAgentId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.DeleteIncident);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }

        /// <summary>
        /// call center user can close the incidents
        /// </summary>   
        public async Task<ApiResult<bool>> CloseTORRERIOIncident(Guid incidentId, Guid officerId, string authToken, CancellationToken token)
        {
            // Closing uses PUT with a null body; the incident and the officer closing it are both
            // named in the query.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("incidentId", incidentId.ToString());
            keyValues.Add("officerId", officerId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.CloseTORRERIOIncident);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PutAsync<bool>(url, null, authToken, token);
        }

        #endregion TORRERIO Incident Services

        #region Incident Services
        /// <summary>
        /// The list of officer ids is the POST body, and the four role flags go in the query as
        /// "True" or "False". For example, assigning only field officers sends isFieldOfficer=True
        /// and the other three as False.
        /// </summary>
        public async Task<ApiResult<bool>> AssignOfficersToIncident(List<Guid> officerIds, Guid incidentId, Guid creatorId, bool isFieldOfficer, bool isIC, bool isTipOperator, bool isILC, string authToken, CancellationToken token)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("incidentId", incidentId.ToString());
            keyValues.Add("creatorId", creatorId.ToString());
            keyValues.Add("isFieldOfficer", isFieldOfficer.ToString());
            keyValues.Add("isIC", isIC.ToString());
            keyValues.Add("isTipOperator", isTipOperator.ToString());
            keyValues.Add("isILC", isILC.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.AssignOfficerToIncident);

            url = GetQueryStringUrl(keyValues, url);

            return await httpRepository.PostAsync<bool>(url, officerIds, authToken, token);
        }
        /// <summary>
        /// Getting All Incident By Officer Id
        /// </summary>
        /// <param name="isAppAdmin">if isAppAdmin will take AgencyId</param>
        /// <param name="officerId">Officer Id</param>
        public async Task<ApiResult<List<Incident>>> GetAllIncidentByOfficerId(Guid officerId, bool isAppAdmin,bool isAgencyAdmin,bool isCallcenterAdmin,string authToken,int skip,int take,CancellationToken token,Guid? agencyId =null)
        {
            // Role flags, paging values and the optional agency id are all added, whatever their
            // values, before the URL is built.
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            keyValues.Add("officerId", officerId.ToString());
            keyValues.Add("isAppAdmin", isAppAdmin.ToString());
            keyValues.Add("isAgencyAdmin", isAgencyAdmin.ToString());
            keyValues.Add("isCallcenterAdmin", isCallcenterAdmin.ToString());
            keyValues.Add("skip", skip.ToString());
            keyValues.Add("take", take.ToString());
            // When agencyId is null, Nullable's ToString returns an empty string instead of
            // throwing, so the key is still added with no value.
            keyValues.Add("agencyId", agencyId.ToString());

            var url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllAssignedIncidents);

            url = GetQueryStringUrl(keyValues, url);

            // The reply is a plain List of Incident; the short type name resolves through the
            // Models.Incident using directive at the top of the file.
            return await httpRepository.GetAsync<List<Incident>>(url, authToken, token);
        }

        #endregion Incident Services
    }
   
}
