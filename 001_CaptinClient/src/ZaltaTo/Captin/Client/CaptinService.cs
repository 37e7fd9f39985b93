/*
 * Exposes the server's incident, evidence, map, agent, private-message, chat and chat-group
 * endpoints as awaitable calls on the partial CaptinClient. Every method follows the same three
 * steps. It builds a dictionary of query parameters, joins an endpoint path from
 * Models.Resources.APIUrlResource (or a literal path) onto connectionManager.BaseURL with
 * MainSiteUrl, and passes that URL with the dictionary to GetQueryStringUrl. It then hands the
 * resulting URL, the caller's auth token, an optional body and the cancellation token to one
 * httpRepository verb method and returns that ApiResult unchanged. The methods keep nothing
 * between calls, read only the connectionManager and httpRepository members, and need no
 * particular call order.
 */
using Models.Lead;
using ZaltaTo.Captin.Client.Services;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.AnnotatedMap;
using ZaltaTo.Captin.Models.Chat;
using ZaltaTo.Captin.Models.CrimeScene;
using ZaltaTo.Captin.Models.Evidence;
using ZaltaTo.Captin.Models.GridMap;
using ZaltaTo.Captin.Models.GroupChat;
using ZaltaTo.Captin.Models.Message;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ZaltaTo.Captin.Client
{
    public partial class CaptinClient : BaseRepository, ICaptinClient, IHubClient
    {
        #region API Methods

        /// <summary>
        /// Fetches the crime-scene records of one incident with a GET. The incidentId Guid goes
        /// into the query in its default ToString form, which is 32 hex digits grouped by hyphens.
        /// The list comes back inside ApiResult exactly as httpRepository produced it, with no
        /// filtering or checks here.
        /// </summary>
        public async Task<ApiResult<List<Models.CrimeScene.CrimeScene>>> GetCSLocation(Guid incidentId,
                                                        string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString()}
            };
            // The base URL and endpoint path are joined first, and the query parameters are
            // applied after that. GetQueryStringUrl therefore receives the full path, and its
            // return value replaces url.
            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetCSLocation);

            url = GetQueryStringUrl(queryString, url);

            // The call is awaited and its result returned as is. Nothing in this method catches
            // exceptions, so a failure or cancellation raised inside httpRepository reaches the
            // caller directly, and the token is forwarded untouched.
            return await httpRepository.GetAsync<List<Models.CrimeScene.CrimeScene>>(url, authToken, token);
        }

        /// <summary>
        /// Has the same shape as GetCSLocation: one incidentId query parameter and a GET. Only the
        /// endpoint resource and the element type of the returned list differ.
        /// </summary>
        public async Task<ApiResult<List<EvidenceItem>>> GetEvidenceItemLocation(Guid incidentId,
                                                        string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString()}
            };
            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetEvidenceLocation);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<EvidenceItem>>(url, authToken, token);
        }

        /// <summary>
        /// Posts a new evidence item. The incident it belongs to travels in the query string, while
        /// the EvidenceItem itself is the request body. The result is typed as a single
        /// EvidenceItem read from the response.
        /// </summary>
        public async Task<ApiResult<EvidenceItem>> AddEvidenceItem(EvidenceItem evidenceItem, Guid incidentId,
                                                        string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString()},
            };
            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.AddEvidence);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<EvidenceItem>(url,
                                                                     evidenceItem,
                                                                     authToken,
                                                                     token);
        }

        /// <summary>
        /// Returns a single Agency for the incident. GetAllIncidentAgencies, further down, returns
        /// the full list from a different endpoint.
        /// </summary>
        public async Task<ApiResult<ZaltaTo.Captin.Models.Agency.Agency>> GetIncidentHostAgency(Guid incidentId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString()}
            };
            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetIncidentHostAgency);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<ZaltaTo.Captin.Models.Agency.Agency>(url, authToken, token);
        }

        /// <summary>
        /// Uses a literal path instead of an APIUrlResource entry. It shares that path with
        /// GetCrimeSceneMapDetails, and the two differ only in the mapType value, which is
        /// "Annotated" here.
        /// </summary>
        public async Task<ApiResult<Models.AnnotatedMap.AnnotatedMap>> GetAnnotatedMapShapeDetails(string agentId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "agentId", agentId.ToString()},
                { "mapType", "Annotated" }
            };
            string url = MainSiteUrl(connectionManager.BaseURL, "api/AnnotatedMap/getMap");

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<Models.AnnotatedMap.AnnotatedMap> (url, authToken, token);
        }

        /// <summary>
        /// Hits the same api/AnnotatedMap/getMap path as GetAnnotatedMapShapeDetails but sends
        /// mapType "Crime Scene". That value contains a space, and any escaping of it is left to
        /// GetQueryStringUrl.
        /// </summary>
        public async Task<ApiResult<Models.AnnotatedMap.AnnotatedMap>> GetCrimeSceneMapDetails(string agentId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "agentId", agentId.ToString()},
                { "mapType", "Crime Scene" }
            };
            string url = MainSiteUrl(connectionManager.BaseURL, "api/AnnotatedMap/getMap");

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<Models.AnnotatedMap.AnnotatedMap>(url, authToken, token);
        }

        /// <summary>
        /// Uses a separate literal path, getGridMap, with only agentId and no mapType. The response
        /// is read as GridMapDetails rather than AnnotatedMap.
        /// </summary>
        public async Task<ApiResult<GridMapDetails>> GetGridMapDetails(string agentId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "agentId", agentId.ToString()}
            };
            string url = MainSiteUrl(connectionManager.BaseURL, "api/AnnotatedMap/getGridMap");

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<Models.GridMap.GridMapDetails>(url, authToken, token);
        }

        /// <summary>
        /// The Guid parameter is named userId, but it is sent under the query key "agentId". The
        /// server therefore receives it as the agent identifier.
        /// </summary>
        public async Task<ApiResult<List<PrivateMessageConversation>>> GetAllPrivateMessageAgents(Guid userId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "agentId", userId.ToString()},
            };
            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllPrivateMessageAgents);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<PrivateMessageConversation>>(url, authToken, token);
        }

        /// <summary>
        /// Pages through the messages between two users. skip and take default to 0 and are always
        /// put in the query, so a call with defaults still sends "0" for both. For example, skip 20
        /// with take 10 sends skip=20 and take=10, and the server decides what a take of 0 means.
        /// </summary>
        public async Task<ApiResult<List<ZaltaTo.Captin.Models.Message.PrivateMessage>>> GetPrivateMessages(Guid senderId,
                                                                                                                Guid recipientId,
                                                                                                                string authToken,
                                                                                                                CancellationToken token,
                                                                                                                int skip = 0,
                                                                                                                int take = 0)
        {
            var queryString = new Dictionary<string, string>
            {
                { "senderId", senderId.ToString() },
                { "recipientId", recipientId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() }
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetPrivateMessages);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<ZaltaTo.Captin.Models.Message.PrivateMessage>>(url, authToken, token);
        }

        /// <summary>
        /// Sends no query parameters. Everything goes in a PrivateMessageArgs body, where senderId
        /// becomes UserId and the text becomes MessageContent. The empty dictionary still passes
        /// through GetQueryStringUrl, so the URL is built the same way as in the other methods.
        /// </summary>
        public async Task<ApiResult<ZaltaTo.Captin.Models.Message.PrivateMessage>> AddPrivateMessage(Guid senderId,
                                                                                                        Guid recipientId,
                                                                                                        Guid incidentId,
                                                                                                        string message,
                                                                                                        string authToken,
                                                                                                        CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
            };

            var msgArgs = new PrivateMessageArgs
            {
                UserId = senderId,
                RecipientId = recipientId,
                MessageContent = message,
                IncidentId = incidentId
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.AddPrivateMessage);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<ZaltaTo.Captin.Models.Message.PrivateMessage>(url, msgArgs, authToken, token);
        }

        /// <summary>
        /// Unlike AddPrivateMessage, the message text travels in the query under "content", and the
        /// body is the digitalArtifacts list. That list defaults to null, so a call without
        /// artifacts posts a null body. The response is read as a list of PrivateMessage, not a
        /// single message.
        /// </summary>
        public async Task<ApiResult<List<ZaltaTo.Captin.Models.Message.PrivateMessage>>> AddMessageToIncidentCommander(Guid senderId,
                                                                                                       Guid incidentId,
                                                                                                       String message,
                                                                                                       string authToken,
                                                                                                       CancellationToken token,
                                                                                                       List<global::Models.Brief.DigitalArtifact>  digitalArtifacts = null)
        {
            var queryString = new Dictionary<string, string>
            {
                { "senderId", senderId.ToString() },
                { "incidentId", incidentId.ToString() },
                { "content", message }
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.AddCommentIC);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<List<ZaltaTo.Captin.Models.Message.PrivateMessage>>(url, digitalArtifacts, authToken, token);
        }

        /// <summary>
        /// agentId is placed in the dictionary as is, without ToString. A null value is therefore
        /// stored as a null dictionary value, which Dictionary permits, instead of throwing here.
        /// The response is a single Guid.
        /// </summary>
        public async Task<ApiResult<Guid>> GetIncidentId(String agentId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "agentId", agentId },
            };
            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetIncident);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<Guid>(url, authToken, token);
        }
        /// <summary>
        /// Returns the full list of agencies on the incident, with incidentId as the only query
        /// parameter.
        /// </summary>
        public async Task<ApiResult<List<ZaltaTo.Captin.Models.Agency.Agency>>> GetAllIncidentAgencies(Guid incidentId,
                                                                                                                  string authToken,
                                                                                                                  CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetIncidentAgencies);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<ZaltaTo.Captin.Models.Agency.Agency>>(url, authToken, token);
        }

        /// <summary>
        /// This method and the two that follow differ only in endpoint resource: all agents, active
        /// agents and inactive agents of the incident. All three return List&lt;Agent&gt;.
        /// </summary>
        public async Task<ApiResult<List<Agent>>> GetAllIncidentAgents(Guid incidentId,
                                                                                                                  string authToken,
                                                                                                                  CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetIncidentAgents);

            url = GetQueryStringUrl(queryString, url);


            return await httpRepository.GetAsync<List<Agent>>(url, authToken, token);
        }

        /// <summary>
        /// Uses the same incidentId-only GET as GetAllIncidentAgents, but against the active-agents
        /// endpoint.
        /// </summary>
        public async Task<ApiResult<List<Agent>>> GetAllIncidentActiveAgents(Guid incidentId,
                                                                                                                  string authToken,
                                                                                                                  CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetIncidentActiveAgents);

            url = GetQueryStringUrl(queryString, url);


            return await httpRepository.GetAsync<List<Agent>>(url, authToken, token);
        }

        /// <summary>
        /// Uses the same incidentId-only GET again, this time against the inactive-agents endpoint.
        /// </summary>
        public async Task<ApiResult<List<Agent>>> GetAllIncidentInactiveAgents(Guid incidentId,
                                                                                                                  string authToken,
                                                                                                                  CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetIncidentInactiveAgents);

            url = GetQueryStringUrl(queryString, url);


            return await httpRepository.GetAsync<List<Agent>>(url, authToken, token);
        }

        /// <summary>
        /// This method and the next four each fetch one role's agents for an incident. Each differs
        /// only in its APIUrlResource entry, and all return List&lt;Agent&gt;.
        /// </summary>
        public async Task<ApiResult<List<Agent>>> GetIncidentCommanders(Guid incidentId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllICs);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<Agent>>(url, authToken, token);
        }

        /// <summary>
        /// Reads the lead-coordinator list through the GetAllLeadCoordinators resource.
        /// </summary>
        public async Task<ApiResult<List<Agent>>> GetInvestigativeLeadCoordinators(Guid incidentId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllLeadCoordinators);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<Agent>>(url, authToken, token);
        }

        /// <summary>
        /// Reads the officer list through the GetIncidentOfficers resource.
        /// </summary>
        public async Task<ApiResult<List<Agent>>> GetIncidentOfficers(Guid incidentId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetIncidentOfficers);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<Agent>>(url, authToken, token);
        }

        /// <summary>
        /// Reads the tip-operator list through the GetAllTipOperators resource.
        /// </summary>
        public async Task<ApiResult<List<Agent>>> GetIncidentTipOperators(Guid incidentId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllTipOperators);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<Agent>>(url, authToken, token);
        }       

        /// <summary>
        /// Reads the other-officer list through the GetAllOtherOfficers resource, which is a
        /// separate endpoint from GetIncidentOfficers.
        /// </summary>
        public async Task<ApiResult<List<Agent>>> GetIncidentOtherOfficers(Guid incidentId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllOtherOfficers);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<Agent>>(url, authToken, token);
        }

        /// <summary>
        /// Fetches the lead narratives recorded for an incident. The token parameter is named
        /// cancellationToken here and is forwarded like the others.
        /// </summary>
        public async Task<ApiResult<List<LeadNarrative>>> GetIncidentNarratives(Guid incidentId, string authToken, 
                                                                                                CancellationToken cancellationToken)
        {
            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString()}
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetIncidentNarratives);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<LeadNarrative>>(url, authToken, cancellationToken);

        }

        /// <summary>
        /// Issues a PUT. incidentId is sent twice, once in the query and once as the request body,
        /// while editorId appears only in the query. The bool in the result is whatever the
        /// response deserializes to.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateIncidentClosedDateTine(Guid incidentId,Guid editorId, string authToken, CancellationToken cancellationToken)
        {

            var queryString = new Dictionary<string, string>
            {
                { "incidentId", incidentId.ToString() },
                {"editorId", editorId.ToString() }
            };
            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.UpdateIncidentClosedDateTime);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PutAsync<bool>(url, incidentId, authToken, cancellationToken);
        }

        /// <summary>
        /// Like GetAllPrivateMessageAgents, this sends the userId Guid under the key "agentId". It
        /// targets the chat-conversation endpoint instead.
        /// </summary>
        public async Task<ApiResult<List<PrivateChatConversation>>> GetPrivateChatConversationAsync(Guid userId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "agentId", userId.ToString()},
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetAllChatConversations);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<PrivateChatConversation>>(url, authToken, token);
        }

        /// <summary>
        /// Uses the same paging scheme as GetPrivateMessages, with skip and take always sent and
        /// defaulting to "0", but reads PrivateChatMessage items from the chat endpoint.
        /// </summary>
        public async Task<ApiResult<List<PrivateChatMessage>>> GetPrivateChatMessageAsync(Guid senderId,
                                                                                                                Guid recipientId,
                                                                                                                string authToken,
                                                                                                                CancellationToken token,
                                                                                                                int skip = 0,
                                                                                                                int take = 0)
        {
            var queryString = new Dictionary<string, string>
            {
                { "senderId", senderId.ToString() },
                { "recipientId", recipientId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() }
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetPrivateChatMessages);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<PrivateChatMessage>>(url, authToken, token);
        }

        /// <summary>
        /// The two Guids are sent under fixed keys, so swapping the arguments swaps which user the
        /// server treats as sender and which as recipient. The count comes back as an int.
        /// </summary>
        public async Task<ApiResult<int>> GetUnreadChatMessageAsync(Guid senderId, Guid recipientId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "senderId", senderId.ToString() },
                { "recipientId", recipientId.ToString() }
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetUnreadChatCount);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<int>(url, authToken, token);
        }

        /// <summary>
        /// Posts with a null body, so both ids reach the server only through the query string. The
        /// result reports a bool.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateUnreadChatMessageCountAsync(Guid senderId, Guid recipientId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "senderId", senderId.ToString() },
                { "recipientId", recipientId.ToString() }
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.UpdateUnreadChatCount);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<bool>(url, null, authToken, token); ;
        }

        /// <summary>
        /// Sends the caller's PrivateChatMessageArgs as the body with no query parameters. The
        /// stored message is read back as a PrivateChatMessage.
        /// </summary>
        public async Task<ApiResult<PrivateChatMessage>> SendPrivateChatMessageAsync(PrivateChatMessageArgs privateChatMessageArgs
                                                        , string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.SendChatMessage);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<PrivateChatMessage>(url, privateChatMessageArgs, authToken, token); ;
        }

        /// <summary>
        /// Lists a user's chat groups with the same skip and take paging pair. Both values are
        /// always sent, and both default to "0".
        /// </summary>
        public async Task<ApiResult<List<ChatGroup>>> GetChatGroups(Guid userId, string authToken, CancellationToken token,
                                                                                        int skip = 0, int take = 0)
        {
            var queryString = new Dictionary<string, string>
            {
                { "userId", userId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() }
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetChatGroupsByUserId);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<List<ChatGroup>>(url, authToken, token);
        }

        /// <summary>
        /// Fetches one group for a given user. It also sends skip and take, which default to "0".
        /// </summary>
        public async Task<ApiResult<ChatGroup>> GetChatGroupByGroupandUserId(Guid chatGroupId, Guid userId, 
                                                                                                        string authToken, CancellationToken token,
                                                                                                        int skip = 0, int take = 0)
        {
            var queryString = new Dictionary<string, string>
            {
                { "chatGroupId", chatGroupId.ToString() },
                { "userId", userId.ToString() },
                { "skip", skip.ToString() },
                { "take", take.ToString() }
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.GetChatGroupByGroupandUserId);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<ChatGroup>(url, authToken, token);
        }

        /// <summary>
        /// Carried out with GetAsync rather than a POST. Both ids travel only in the query and no
        /// body is sent.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateUnreadGroupMessageCountAsync(Guid userId, Guid chatGroupId, string authToken, 
                                                                                                        CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "userId", userId.ToString() },
                { "chatGroupId", chatGroupId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.UpdateUnreadGroupChatCount);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.GetAsync<bool>(url, authToken, token); ;
        }

        /// <summary>
        /// Sends the group message arguments as the POST body with no query parameters. The stored
        /// message is read back as a GroupChatMessage.
        /// </summary>
        public async Task<ApiResult<GroupChatMessage>> SendGroupChatMessageAsync(GroupChatMessageArgs args, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.SendGroupMessage);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<GroupChatMessage>(url, args, authToken, token); ;
        }

        /// <summary>
        /// Posts the group definition and reads back the created ChatGroup.
        /// </summary>
        public async Task<ApiResult<ChatGroup>> CreateChatGroupAsync(CreateChatGroupArgs args, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.CreateChatGroup);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<ChatGroup>(url, args, authToken, token); ;
        }

        /// <summary>
        /// Takes the same CreateChatGroupArgs type as CreateChatGroupAsync but posts it to the
        /// update endpoint. It returns a bool rather than the group.
        /// </summary>
        public async Task<ApiResult<bool>> UpdateChatGroupAsync(CreateChatGroupArgs args, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.UpdateChatGroup);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<bool>(url, args, authToken, token); ;
        }

        /// <summary>
        /// Uses DeleteAsync with the group id in the query. No body is sent.
        /// </summary>
        public async Task<ApiResult<bool>> DeleteChatGroupAsync(Guid chatGroupId, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
                { "chatGroupId", chatGroupId.ToString() },
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.DeleteChatGroup);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.DeleteAsync<bool>(url, authToken, token);
        }

        /// <summary>
        /// Posts the invitation arguments and reads back a ChatGroup.
        /// </summary>
        public async Task<ApiResult<ChatGroup>> AddNewMembersToChatGroup(InviteToGroupChatArgs args, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.AddMembersToGroup);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<ChatGroup>(url, args, authToken, token); ;
        }

        /// <summary>
        /// The response is deserialized into RemoveMemberFromChatGroupArgs, the same type that was
        /// sent as the body.
        /// </summary>
        public async Task<ApiResult<RemoveMemberFromChatGroupArgs>> RemoveMemberFromChatGroup(RemoveMemberFromChatGroupArgs args, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.RemoveMemberFromGroup);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<RemoveMemberFromChatGroupArgs>(url, args, authToken, token); ;
        }

        /// <summary>
        /// Posts the LeaveGroupArgs body and reads back only a bool.
        /// </summary>
        public async Task<ApiResult<bool>> LeaveChatGroup(LeaveGroupArgs args, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.LeaveFromGroup);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<bool>(url, args, authToken, token); ;
        }

        /// <summary>
        /// Posts to the ChangeGroupOwner endpoint and reads back an Agent.
        /// </summary>
        public async Task<ApiResult<Agent>> AssignModeratorToChatGroup(AssignModeratorToChatGroupArgs args, string authToken, CancellationToken token)
        {
            var queryString = new Dictionary<string, string>
            {
            };

            string url = MainSiteUrl(connectionManager.BaseURL, Models.Resources.APIUrlResource.ChangeGroupOwner);

            url = GetQueryStringUrl(queryString, url);

            return await httpRepository.PostAsync<Agent>(url, args, authToken, token); ;
        }
        #endregion
    }
}
