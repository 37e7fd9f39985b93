/*
 * Declares the contract a Captin client implements: request methods that return results wrapped in
 * ApiResult, callback methods that return a bare Task, and a settable connection manager. The
 * interface holds no token or session state of its own. Most request methods therefore take an
 * authToken string and a CancellationToken on every call, and the caller keeps and re-supplies
 * them. Paged queries share a skip/take pair and often an optional searchText. The position and
 * optionality of these paging arguments vary from method to method, so named arguments are the
 * least error-prone way to call them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using ZaltaTo.Captin.Client.Services.Response;
using Models.Brief;
using ZaltaTo.Captin.Models.Team;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Feedback;
using ZaltaTo.Captin.Models.Brief;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Message;
using ZaltaTo.Captin.Models.Lead;
using ZaltaTo.Captin.Models.Evidence;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using Models.Lead;
using ZaltaTo.Captin.Models.Incident;
using ZaltaTo.Captin.Models.Notifications;
using ZaltaTo.Captin.Models.Configuration;
using ZaltaTo.Captin.Models.CrimeScene;
using ZaltaTo.Captin.Models.MapAreas;
using ZaltaTo.Captin.Models.Tips;
using ZaltaTo.Captin.Models.Permissions;
using ZaltaTo.Captin.Infrastructure.Data;
using ZaltaTo.Captin.Models.ActivityLog;
using ZaltaTo.Captin.Models.Chat;
using ZaltaTo.Captin.Models.GroupChat;

namespace ZaltaTo.Captin.Client {

  public interface ICaptinClient
  {
    /// <summary>
    /// Returns UserInfo directly rather than an ApiResult, and takes no CancellationToken.
    /// isSimulationServer defaults to true, so a caller that passes only a username and password
    /// selects the simulation option; false must be passed explicitly to opt out.
    /// </summary>
    Task<UserInfo> LoginAsync(string username, string password, bool isSimulationServer = true);
    /// <summary>
    /// Takes no token and no CancellationToken, so nothing in this signature lets a caller cancel
    /// the logout.
    /// </summary>
    Task LogoutAsync();
    /// <summary>
    /// Takes a base URL instead of an auth token and returns a plain string rather than an
    /// ApiResult, so callers get no success flag from the signature itself.
    /// </summary>
    Task<string> GetDummyToken(string baseURL);
    /// <summary>
    /// C# requires optional parameters to come last, so cancellationToken sits before skip, take
    /// and searchText. A caller that omits them passes 0, 0 and null; a caller that wants only
    /// searchText must name it.
    /// </summary>
    Task<ApiResult<Brief>> GetBriefByIncident(string incidentId, string authToken, CancellationToken cancellationToken, int skip = 0, int take = 0, string searchText = null);
    /// <summary>
    /// Looks an agent up by an email string and yields a Guid, which is the identifier type that
    /// ActivateAgentAsync, DeactivateAgentAsync and GetAgentProfileDetails expect.
    /// </summary>
    Task<ApiResult<Guid>> GetAgentId(string agentEmailId, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<CheckInOut>> ActivateAgentAsync(Guid agentID, string authToken, CancellationToken cancellationToken);
    /// <summary>
    /// Unlike ActivateAgentAsync, this carries an extra otherReason string; both return the same
    /// CheckInOut type.
    /// </summary>
    Task<ApiResult<CheckInOut>> DeactivateAgentAsync(Guid agentID, string otherReason, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<bool>> UpdateOnlineStatus(Guid agentId, bool isOnline, string authToken, CancellationToken token);
    /// <summary>
    /// agentId is a string here, while most agent identifiers in this interface are Guid, so a
    /// caller holding a Guid must convert it before calling.
    /// </summary>
    Task<ApiResult<Guid>> GetIncidentId(string agentId, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<bool>> CheckLeadIsAvailable(Guid leadId, Guid agentId, string authToken, CancellationToken cancellationToken);
    /// <summary>
    /// Both identifiers are strings, as in GetBriefByIncident, whereas the location and incident
    /// queries further down take Guid incident ids.
    /// </summary>
    Task<ApiResult<List<InvestigativeLead>>> GetLeadsByIncident(string incidentId, string agentId, string authToken, CancellationToken cancellationToken, int skip = 0, int take = 0);
    /// <summary>
    /// The three narrative creators take and return the same LeadNarrative type and share identical
    /// parameters, so a caller picks the kind of narrative only by which method it calls.
    /// </summary>
    Task<ApiResult<LeadNarrative>> CreateLeadNarrative(LeadNarrative leadNarrative, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<LeadNarrative>> CreateEventNarrative(LeadNarrative leadNarrative, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<LeadNarrative>> CreateDispositionNarrative(LeadNarrative leadNarrative, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<List<Agent>>> GetInvestigativeTeamOfficers(Guid teamId, Guid agentId, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<List<InvestigativeTeam>>> GetTeamsByIncident(string incidentId, string authToken, CancellationToken cancellationToken);
    /// <summary>
    /// Here skip and take are required and come before the CancellationToken, unlike
    /// GetBriefByIncident, where they are optional and follow it.
    /// </summary>
    Task<ApiResult<List<BugReport>>> GetBugReport(Guid officerId, string authToken, int skip, int take, CancellationToken cancellationToken, string searchText = null);
    /// <summary>
    /// Each bug-report mutator passes the acting agent's Guid separately from the token: creatorId
    /// for create, editorId for update and deletingAgentId for delete.
    /// </summary>
    Task<ApiResult<BugReport>> CreateBugReport(BugReport bugReport, Guid creatorId, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<BugReport>> UpdateBugReport(BugReport bugReport, Guid editorId, string authToken, CancellationToken cancellationToken);
    /// <summary>
    /// Delete reports only a bool, while create and update hand back the BugReport.
    /// </summary>
    Task<ApiResult<bool>> DeleteBugReport(Guid bugReportId, Guid deletingAgentId, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<Agent>> GetAgentProfileDetails(Guid agentId, string authToken, CancellationToken token);
    Task<ApiResult<Agency>> GetAgencyDetails(Guid agencyId, string authToken, CancellationToken token);
    /// <summary>
    /// The location queries all take an incident Guid but return differently typed lists: agents,
    /// teams, leads, crime scenes and evidence items.
    /// </summary>
    Task<ApiResult<List<Agent>>> GetTeamOfficersLocation(Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<List<InvestigativeTeam>>> GetTeamLeadLocation(Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<List<InvestigativeLead>>> GetInvestigativeLeadLocation(Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<List<CrimeScene>>> GetCSLocation(Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<List<EvidenceItem>>> GetEvidenceItemLocation(Guid incidentId, string authToken, CancellationToken token);
    /// <summary>
    /// The incident is passed as its own Guid rather than read from the EvidenceItem, and the call
    /// returns the item as an ApiResult.
    /// </summary>
    Task<ApiResult<EvidenceItem>> AddEvidenceItem(EvidenceItem evidenceItem, Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<Agency>> GetIncidentHostAgency(Guid incidentId, string authToken, CancellationToken token);
    /// <summary>
    /// Updating a welfare check passes editorId, while creating one is declared further down with
    /// nullable interval and editor values.
    /// </summary>
    Task<ApiResult<OfficerWelfareCheck>> UpdateOfficerWelfareCheck(OfficerWelfareCheck officerWelfareCheck, Guid editorId, string authToken, CancellationToken token);
    Task<ApiResult<List<PrivateMessageConversation>>> GetAllPrivateMessageAgents(Guid userId, string authToken, CancellationToken token);
    Task<ApiResult<List<PrivateMessage>>> GetPrivateMessages(Guid senderId, Guid recipientId, string authToken, CancellationToken token, int skip = 0, int take = 0);
    /// <summary>
    /// Takes raw Guids plus a message string, whereas SendPrivateChatMessageAsync takes a single
    /// PrivateChatMessageArgs object.
    /// </summary>
    Task<ApiResult<PrivateMessage>> AddPrivateMessage(Guid senderId, Guid recipientId, Guid incidentId, string message, string authToken, CancellationToken token);

    #region PrivateChat
    /// <summary>
    /// Takes the same optional skip and take pair as GetPrivateMessages. Callers omitting them pass
    /// 0 for both.
    /// </summary>
    Task<ApiResult<List<PrivateChatMessage>>> GetPrivateChatMessageAsync(Guid senderId, Guid receiverId, string authToken, CancellationToken token, int skip = 0, int take = 0);
    Task<ApiResult<List<PrivateChatConversation>>> GetPrivateChatConversationAsync(Guid userId, string authToken, CancellationToken token);
    /// <summary>
    /// Returns an int count for one sender and recipient pair; UpdateUnreadChatMessageCountAsync
    /// takes the same pair and returns only a bool.
    /// </summary>
    Task<ApiResult<int>> GetUnreadChatMessageAsync(Guid senderId, Guid recipientId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> UpdateUnreadChatMessageCountAsync(Guid senderId, Guid recipientId, string authToken, CancellationToken token);
    Task<ApiResult<PrivateChatMessage>> SendPrivateChatMessageAsync(PrivateChatMessageArgs args, string authToken, CancellationToken token);   

    #endregion


    /// <summary>
    /// Sends one message string but returns a list of PrivateMessage. digitalArtifacts is optional
    /// and null when omitted.
    /// </summary>
    Task<ApiResult<List<PrivateMessage>>> AddMessageToIncidentCommander(Guid senderId, Guid incidentId, string message, string authToken, CancellationToken token, List<DigitalArtifact> digitalArtifacts = null);
    Task<ApiResult<List<Agency>>> GetAllIncidentAgencies(Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<List<Agent>>> GetAllIncidentAgents(Guid incidentId, string authToken, CancellationToken token);
    /// <summary>
    /// Active and inactive agent lists are separate calls with identical parameters, so a caller
    /// that needs both makes two requests.
    /// </summary>
    Task<ApiResult<List<Agent>>> GetAllIncidentActiveAgents(Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<List<Agent>>> GetAllIncidentInactiveAgents(Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<List<Agent>>> GetIncidentCommanders(Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<List<Agent>>> GetIncidentOfficers(Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<List<Agent>>> GetInvestigativeLeadCoordinators(Guid incidentId, string authToken, CancellationToken token);


    #region GroupChatHelpers
    /// <summary>
    /// skip and take default to 0 when omitted.
    /// </summary>
    Task<ApiResult<List<ChatGroup>>> GetChatGroups(Guid userId, string authToken, CancellationToken token,int skip = 0, int take = 0);    
    /// <summary>
    /// Returns a single ChatGroup, yet still accepts skip and take, which default to 0.
    /// </summary>
    Task<ApiResult<ChatGroup>> GetChatGroupByGroupandUserId(Guid chatGroupId, Guid userId, string authToken, CancellationToken token, int skip = 0, int take = 0);    
    Task<ApiResult<bool>> UpdateUnreadGroupMessageCountAsync(Guid userId, Guid chatGroupId, string authToken, CancellationToken token);
    Task<ApiResult<GroupChatMessage>> SendGroupChatMessageAsync(GroupChatMessageArgs args, string authToken, CancellationToken token);
    Task<ApiResult<ChatGroup>> CreateChatGroupAsync(CreateChatGroupArgs args, string authToken, CancellationToken token);    
    Task<ApiResult<bool>> UpdateChatGroupAsync(CreateChatGroupArgs args, string authToken, CancellationToken token);   
    Task<ApiResult<bool>> DeleteChatGroupAsync(Guid chatGroupId, string authToken, CancellationToken token);   
    Task<ApiResult<ChatGroup>> AddNewMembersToChatGroup(InviteToGroupChatArgs args, string authToken, CancellationToken token);   
    /// <summary>
    /// The result type is the same RemoveMemberFromChatGroupArgs type that was passed in, not a
    /// ChatGroup as AddNewMembersToChatGroup returns.
    /// </summary>
    Task<ApiResult<RemoveMemberFromChatGroupArgs>> RemoveMemberFromChatGroup(RemoveMemberFromChatGroupArgs args, string authToken, CancellationToken token); 
    Task<ApiResult<bool>> LeaveChatGroup(LeaveGroupArgs args, string authToken, CancellationToken token);   
    /// <summary>
    /// Returns an Agent rather than a bool or ChatGroup.
    /// </summary>
    Task<ApiResult<Agent>> AssignModeratorToChatGroup(AssignModeratorToChatGroupArgs args, string authToken, CancellationToken token);  

    #endregion

    /// <summary>
    /// isRefreshToUser is required and comes after the CancellationToken, so every caller must
    /// supply it explicitly.
    /// </summary>
    Task<ApiResult<bool>> MarkAgentPasswordToTemporary(Guid agentId, string authToken, CancellationToken token, bool isRefreshToUser);
    /// <summary>
    /// This method and SendTemporaryPassword return a bare bool and take neither an auth token nor
    /// a CancellationToken, so they can be called without holding a token.
    /// </summary>
    Task<bool> ResetAgentPassword(string emailId, string newPassword);
    Task<bool> SendTemporaryPassword(string emailId, string emailTitle);
    Task<ApiResult<bool>> MarkAgentPasswordToDefault(Guid agentId, string authToken, CancellationToken token);
    /// <summary>
    /// Takes checkAgentId alongside the email string, and the result is a UserInfo rather than a
    /// bool.
    /// </summary>
    Task<ApiResult<UserInfo>> CheckEmailAddressExist(string emailId, Guid checkAgentId, string authToken, CancellationToken token);
    Task<ApiResult<List<Notification>>> GetNotifications(Guid incidentId, Guid agentId, string authToken, CancellationToken token);
    Task<ApiResult<List<Notification>>> GetMessageNotifications(Guid incidentId, Guid agentId, string authToken, CancellationToken token);
    /// <summary>
    /// Returns only an int count for the incident and agent pair, while GetNotifications returns
    /// the full list for the same arguments.
    /// </summary>
    Task<ApiResult<int>> GetAgentNotificationsCount(Guid incidentId, Guid agentId, string authToken, CancellationToken token);    
    Task<ApiResult<bool>> UpdateNotificationStatus(Notification notification, string authToken, CancellationToken token);
    /// <summary>
    /// Takes a list of notification Guids, whereas UpdateSeenNotifcationForCurrentUser takes a
    /// single Notification object and ClearAllNotifications takes a list of Notification objects.
    /// </summary>
    Task<ApiResult<bool>> UpdateSeenNotifcations(List<Guid> notificationsList, string authToken, CancellationToken token);
    Task<ApiResult<bool>> UpdateSeenNotifcationForCurrentUser(Notification notification, string authToken, CancellationToken token);
    Task<ApiResult<bool>> ClearAllNotifications(List<Notification> notifications, string authToken, CancellationToken token);
    /// <summary>
    /// isAdmin is a required flag passed by the caller, ahead of the token, CancellationToken and
    /// optional paging values.
    /// </summary>
    Task<ApiResult<List<LeadNarrative>>> GetAgentLeadNarratives(Guid agentId, Guid incidentId, bool isAdmin, string authToken, CancellationToken cancellationToken, int skip = 0, int take = 0);
    Task<ApiResult<bool>> UpdateAgentCurrentLocation(LocationArgs locationArgs, string authToken, CancellationToken token);
    Task<ApiResult<bool>> SendLeadReview(LeadReview leadReview, string authToken, CancellationToken token);
    /// <summary>
    /// Takes no auth token or CancellationToken; phoneNumber is optional and null when omitted.
    /// </summary>
    Task<ApiResult<bool>> RegisterNewUser(string email, string password, string phoneNumber = null);
    Task<ApiResult<IncidentCommentIC>> AddCommentIC(Guid incidentId, Guid senderId, string comment, string authToken, CancellationToken token);
    Task<ApiResult<List<IncidentCommentIC>>> GetIncidentCommentICs(Guid incidentId, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<List<LeadNarrative>>> GetIncidentNarratives(Guid incidentId, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<List<Agency>>> GetAllAgencies(string authToken, CancellationToken cancellationToken, int skip = 0, int take = 0, string searchText = null);

    #region Agent UserProfile
    /// <summary>
    /// Takes a list of agent Guids and returns a dictionary keyed by Guid, so callers look details
    /// up by id rather than by list position.
    /// </summary>
    Task<ApiResult<Dictionary<Guid, Agent>>> GetAgentsDetails(List<Guid> agentIds, string authToken, CancellationToken token);
    #endregion


    #region Feature Permissions
    /// <summary>
    /// The app-admin check needs only the officer Guid. The agency-level checks also need an
    /// agencyId, and the IC, ILC and field-officer checks need an incidentId as well.
    /// </summary>
    Task<ApiResult<bool>> CheckAgentasAppAdmin(Guid officerId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> CheckAgentasAgnecyAdmin(Guid agencyId, Guid officerId, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<bool>> CheckAgentasCallCenterAdmin(Guid agencyId, Guid officerId, string authToken, CancellationToken cancellationToken);        
    Task<ApiResult<bool>> CheckAgentasIC(Guid agencyId, Guid officerId, Guid incidentId, string authToken, CancellationToken cancellationToken);
    Task<ApiResult<bool>> CheckAgentasILC(Guid agencyId, Guid officerId, Guid incidentId, string authToken, CancellationToken cancellationToken);     
    Task<ApiResult<bool>> CheckAgentasFieldOfficer(Guid agencyId, Guid officerId, Guid incidentId, string authToken, CancellationToken cancellationToken);    
    Task<ApiResult<bool>> CheckAgentasTiplineOperator(Guid agencyId, Guid officerId, string authToken, CancellationToken token);
    /// <summary>
    /// Keyed only by agent Guid, with no agency or incident.
    /// </summary>
    Task<ApiResult<bool>> CheckAgentActiveStatus(Guid agentId, string authToken, CancellationToken token);

    #endregion

    /// <summary>
    /// Fetches one welfare check by its own Guid.
    /// </summary>
    Task<ApiResult<OfficerWelfareCheck>> GetOfficerWelfareCheckDetails(Guid officerWelfareCheckId, string authToken, CancellationToken token);

    #region Configuration_AgencyTeam
    /// <summary>
    /// The same paging trio as the other agency-scoped lists: skip and take default to 0 and
    /// searchText to null.
    /// </summary>
    Task<ApiResult<List<ConfigurationTemplate>>> GetConfigurationTemplates(Guid agencyId, string authToken, CancellationToken token, int skip = 0, int take = 0, string searchText = null);
    Task<ApiResult<ConfigurationTemplate>> CreateConfigurationTemplate(ConfigurationTemplate configurationTemplate, Guid creatorId, string authToken, CancellationToken token);
    /// <summary>
    /// Update reports only a bool, while create returns the stored ConfigurationTemplate.
    /// </summary>
    Task<ApiResult<bool>> UpdateConfigurationTemplate(ConfigurationTemplate configurationTemplate, string authToken, CancellationToken token);
    Task<ApiResult<bool>> DeleteConfigurationTemplate(Guid configurationTemplateId, Guid deletingAgentId, string authToken, CancellationToken token);
    #endregion

    #region Permissions
    /// <summary>
    /// Returns permissions as a BitString, whereas GetAgentPermissionsAsync returns a plain string
    /// for an agent Guid.
    /// </summary>
    Task<ApiResult<BitString>> GetAgentEffectivePermissionsAsync(Guid officerId, string authToken, CancellationToken token);
    Task<ApiResult<string>> GetAgentPermissionsAsync(Guid agentId, string authToken, CancellationToken token);
    Task<ApiResult<Role>> GetCustomRoleByRoleId(Guid roleId, string authToken, CancellationToken token);
    #endregion

    /// <summary>
    /// incidentId is a long here, while other incident identifiers in this interface are Guid or
    /// string.
    /// </summary>
    Task<ApiResult<bool>> CheckIncidentNameExist(Guid agencyId, long incidentId, string incidentName, string authToken, CancellationToken token);

    #region MapAreas
    Task<ApiResult<List<MapArea>>> GetMapAreasbyIncidentId(Guid incidentId, string authToken, CancellationToken token);
    Task<ApiResult<MapArea>> GetMapAreasbyId(Guid mapAreaId, string authToken, CancellationToken token);
    /// <summary>
    /// The map-area mutators pass the acting agent as creatorId, modifierId and deleterId
    /// respectively.
    /// </summary>
    Task<ApiResult<MapArea>> CreateMapArea(MapArea area, Guid creatorId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> UpdateMapArea(MapArea area, Guid modifierId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> DeleteMapArea(Guid mapAreaId, Guid deleterId, string authToken, CancellationToken token);
    #endregion

    /// <summary>
    /// Returns the report as FileData for the given incident and agent pair.
    /// </summary>
    Task<ApiResult<FileData>> GetIncidentReport(Guid incidentId, Guid agentId, string authToken, CancellationToken token);
    /// <summary>
    /// tierLevel is a plain int; GetTierLevelbyIncidentId returns a named tuple (OwnersTier,
    /// LocalTier) holding tier values as ints.
    /// </summary>
    Task<ApiResult<List<Agent>>> GetAgentsFromTierLevel(Guid incidentId, int tierLevel, string authToken, CancellationToken token);
    Task<ApiResult<(int OwnersTier, int LocalTier)>> GetTierLevelbyIncidentId(Guid incidentId, string authToken, CancellationToken token);
    /// <summary>
    /// Returns one Incident, yet still accepts optional skip and take that default to 0.
    /// </summary>
    Task<ApiResult<Incident>> GetCurrentIncident(Guid incidentId, string authToken, CancellationToken token, int skip = 0, int take = 0);


    #region Server->Client Callbacks
    /// <summary>
    /// Tick and Tock both receive HeartbeatArgs and return a plain Task without an ApiResult, as do
    /// the other callbacks in these regions.
    /// </summary>
    Task Tick(HeartbeatArgs args);

    Task Tock(HeartbeatArgs args);

    /// <summary>
    /// Recieve incoming message from server.
    /// </summary>
    /// <param name="message">incoming message.</param>
    /// <remarks>
    /// This is a callback function that is called on the client from the server.
    /// </remarks>
    Task Ping(string message);

    /// <summary>
    /// Responses the Ping message from server.
    /// </summary>
    /// <remarks>
    /// This is a response of the Ping callback function that is called on the server from the client.
    /// </remarks>
    Task Pong(string message);

    /// <summary>
    /// Get Client server options configuration from server.
    /// </summary>
    /// <param name="args">Client Configuration</param>
    /// <remarks>
    /// This is a callback function that is called on the client from the server.
    /// </remarks>
    Task ReceiveClientConfiguration(CaptinClientConfigurationArgs args);

    /// <summary>
    /// Reconnect to signalR connections
    /// </summary>
    ICaptinConnectionManager ConnectionManager { get; set; }
    #endregion

    #region Server->Client TORRERIOAlert Callbacks
    /// <summary>
    /// Get Client for new Torrerio incident alert.
    /// </summary>
    /// <param name="args">Torrerio Incident Alert</param>
    /// <remarks>
    /// This is a callback function that is called on the client from the server.
    /// </remarks>
    Task ReceiveTorrerioIncidentAlert(TorrerioIncidentAlertArgs args);

    #endregion

    #region Online Callbacks/Methods
    /// <summary>
    /// Join and Leave take no arguments, while NewOnlineUser receives a UserInfo and Joined and
    /// OnlineUsers receive argument objects.
    /// </summary>
    Task Join();
    Task Leave();
    Task NewOnlineUser(UserInfo user);
    Task Joined(UserJoinedArgs args);
    Task OnlineUsers(OnlineUsersArgs args);
    #endregion

    #region GroupChat
    /// <summary>
    /// These group-chat callbacks take only an args object, with no token and no CancellationToken.
    /// </summary>
    Task GroupChatInvitation(InviteToGroupChatArgs args);
    Task JoinGroup(JoinGroupArgs args);
    Task LeaveGroup(LeaveGroupArgs args);    
    /// <summary>
    /// Shares GroupChatMessageArgs with SendGroupChatMessageAsync, but returns a plain Task and
    /// takes no token.
    /// </summary>
    Task SendGroupChatMessage(GroupChatMessageArgs args);
    #endregion

    #region Agency
    /// <summary>
    /// isAllAgency is a required flag on both the active and inactive agent queries.
    /// </summary>
    Task<ApiResult<List<Agent>>> GetActiveAgentsByAgency(Guid agencyId, bool isAllAgency, string authToken, CancellationToken token);
    Task<ApiResult<List<Agent>>> GetInActiveAgentsByAgency(Guid agencyId, bool isAllAgency, string authToken, CancellationToken token);
    /// <summary>
    /// Agency creation returns the Agency, update returns a bool, and delete takes only the agency
    /// Guid with no acting-agent id.
    /// </summary>
    Task<ApiResult<Agency>> CreateNewAgency(Agency agency, Guid creatorAgentId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> UpdateAgency(Agency agency, Guid updatedAgentId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> DeleteAgency(Guid agencyId, string authToken, CancellationToken token);
    #endregion

    #region AgencyPerson
    Task<ApiResult<List<Agent>>> GetAllAgencyAgents(Guid agencyId, string authToken, CancellationToken token);
    /// <summary>
    /// CreateNewPerson and CreateNewAgent share the same parameters and both return an Agent.
    /// </summary>
    Task<ApiResult<Agent>> CreateNewPerson(Agent person, Guid creatorAgentId, string authToken, CancellationToken token);
    Task<ApiResult<Agent>> CreateNewAgent(Agent agent,Guid creatorAgentId, string authToken, CancellationToken token);
    /// <summary>
    /// presentEmail is passed in addition to the Agent object.
    /// </summary>
    Task<ApiResult<bool>> UpdateAgent(Agent agent, string presentEmail, Guid editorId, string authToken, CancellationToken token);
    /// <summary>
    /// Takes the agent's email and Guid, the agency Guid and the deleting agent's Guid, and returns
    /// a UserInfo instead of a bool.
    /// </summary>
    Task<ApiResult<UserInfo>> DeleteAgent(string emailId, Guid agentId, Guid agencyId, Guid deletingAgentId, string authToken, CancellationToken token);
    Task<ApiResult<List<Agent>>> GetAgencyAgents(Guid agencyId, Guid incidentId, string authToken, CancellationToken token, int skip = 0, int take = 0, string searchText = null);
    /// <summary>
    /// skip and take are required and precede the CancellationToken; only searchText is optional.
    /// </summary>
    Task<ApiResult<List<Agent>>> GetAllAgents(string authToken,int skip,int take, CancellationToken token, string searchText = null);
    #endregion

    #region BriefUpdate
    /// <summary>
    /// The incident Guid is passed separately from the Brief.
    /// </summary>
    Task<ApiResult<Brief>> CreateNewBrief(Brief brief,Guid incidentId, Guid creatorId, string authToken, CancellationToken token);
    /// <summary>
    /// Brief updates return the BriefUpdate for both create and update, and only a bool on delete.
    /// </summary>
    Task<ApiResult<BriefUpdate>> CreateBriefUpdate(BriefUpdate briefUpdate, Guid creatorId, string authToken, CancellationToken token);   
    Task<ApiResult<Brief>> UpdateBrief(Brief brief, Guid editorId, string authToken, CancellationToken token);
    Task<ApiResult<BriefUpdate>> UpdateBriefUpdate(BriefUpdate briefUpdate, Guid editorId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> DeleteBrief(Guid briefId, Guid deletingAgentId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> DeleteBriefUpdate(Guid briefUpdateId, Guid deletingAgentId, string authToken, CancellationToken token);
    #endregion

    #region Incident
    /// <summary>
    /// Creation takes a templateId. Update adds isSelectTemplate alongside templateId.
    /// </summary>
    Task<ApiResult<Incident>> CreateTORRERIOIncident(Incident incident, Guid officerId, Guid templateId, string authToken, CancellationToken token);
    Task<ApiResult<Incident>> UpdateTORRERIOIncident(Incident incident, Guid editorId, bool isSelectTemplate, Guid templateId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> DeleteTORRERIOIncident(Guid incidentId, Guid deletingAgentId, string authToken, CancellationToken token);
    /// <summary>
    /// Closing passes the officer Guid, while deletion passes a deletingAgentId.
    /// </summary>
    Task<ApiResult<bool>> CloseTORRERIOIncident(Guid incidentId, Guid officerId, string authToken, CancellationToken token);
    /// <summary>
    /// Three admin flags are passed by the caller. agencyId is an optional nullable Guid placed
    /// last, so omitting it passes null.
    /// </summary>
    Task<ApiResult<List<Incident>>> GetAllIncidentByOfficerId(Guid officerId, bool isAppadmin, bool isAgencyAdmin, bool isCallcenterAdmin, string authToken, int skip, int take, CancellationToken token, Guid? agencyId = null);
    /// <summary>
    /// The active and inactive incident queries take two admin flags and end with an optional
    /// searchText instead of an agencyId.
    /// </summary>
    Task<ApiResult<List<Incident>>> GetActiveIncidentsByOfficerId(Guid officerId, bool isAppadmin, bool isAgencyAdmin, string authToken, int skip, int take, CancellationToken token, string searchText = null);
    Task<ApiResult<List<Incident>>> GetInActiveIncidentsByOfficerId(Guid officerId, bool isAppadmin, bool isAgencyAdmin, string authToken, int skip, int take, CancellationToken token, string searchText = null);    

    /// <summary>
    /// One call assigns every officer in the list under a single combination of the four role
    /// flags, so officers needing different roles require separate calls.
    /// </summary>
    Task<ApiResult<bool>> AssignOfficersToIncident(List<Guid> officerIds, Guid incidentId, Guid creatorId, bool isFieldOfficer, bool isIC, bool isTipOperator, bool isILC, string authToken, CancellationToken token);
    Task<ApiResult<bool>> UpdateTiplineOperatorInstructionsText(Guid incidentId, Guid agencyId, string tipLineOperatorInstructions, string authToken, CancellationToken token);
    /// <summary>
    /// The instructions text and the marquee text are updated by separate calls, each keyed by both
    /// incident and agency.
    /// </summary>
    Task<ApiResult<bool>> UpdateTiplineOperatorMarqueeText(Guid incidentId, Guid agencyId, string tipLineOperatorMarqueeText, string authToken, CancellationToken token);
    #endregion

    #region InvestigativeLead
    Task<ApiResult<InvestigativeLead>> CreateInvestigativeLead(InvestigativeLead lead, Guid creatorId, string authToken, CancellationToken token);
    /// <summary>
    /// isReopen is optional and defaults to false, placed after the CancellationToken.
    /// </summary>
    Task<ApiResult<bool>> UpdateInvestigativeLead(InvestigativeLead lead, Guid editorId, string authToken, CancellationToken token,bool isReopen= false);    
    Task<ApiResult<bool>> DeleteInvestigativeLead(Guid LeadId, Guid deletingAgentId, string authToken, CancellationToken token);
    /// <summary>
    /// Assignment passes a whole InvestigativeTeam plus isReassign, while
    /// RemoveLeadFromInvestigativeTeam needs only the team Guid.
    /// </summary>
    Task<ApiResult<bool>> AssignLeadToInvestigativeTeam(Guid leadId,bool isReassign, InvestigativeTeam team, Guid editorId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> RemoveLeadFromInvestigativeTeam(Guid leadId, Guid teamId, string authToken, CancellationToken token);
    #endregion
    #region InvestigativeTeam
    Task<ApiResult<InvestigativeTeam>> CreateInvestigativeTeamAsync(InvestigativeTeam investigativeTeam, string authToken, CancellationToken token);
    Task<ApiResult<bool>> UpdateInvestigativeTeamAsync(InvestigativeTeam investigativeTeam, string authToken, CancellationToken token);
    Task<ApiResult<bool>> DeleteInvestigativeTeamAsync(Guid teamId, string authToken, CancellationToken token);
    /// <summary>
    /// Assign and remove both pass a whole InvestigativeTeam, whereas disbanding takes just the
    /// team Guid.
    /// </summary>
    Task<ApiResult<bool>> AssignOfficersToInvestigativeTeamAsync(InvestigativeTeam investigativeTeam, string authToken, CancellationToken token);
    Task<ApiResult<bool>> RemoveOfficersFromInvestigativeTeamAsync(InvestigativeTeam investigativeTeam, string authToken, CancellationToken token);
    Task<ApiResult<bool>> DisbandAllOfficersFromInvestigativeTeamAsync(Guid investigativeTeamId, string authToken, CancellationToken token);

    /// <summary>
    /// Sits in this region but is keyed by incident, with an editorId.
    /// </summary>
    Task<ApiResult<bool>> UpdateIncidentClosedDateTine(Guid incidentId, Guid editorId, string authToken, CancellationToken cancellationToken);
    #endregion
    #region AgencyTeam_Config
    /// <summary>
    /// skip and take are required here, and searchText is optional.
    /// </summary>
    Task<ApiResult<List<AgencyTeam>>> GetAllConfigurationTeams(Guid agencyId, string authToken, int skip, int take, CancellationToken token, string searchText = null);
    /// <summary>
    /// Create and update return the AgencyTeam; delete returns a bool.
    /// </summary>
    Task<ApiResult<AgencyTeam>> AddConfigurationAgencyTeam(AgencyTeam agencyTeam, Guid creatorId, string authToken, CancellationToken token);
    Task<ApiResult<AgencyTeam>> UpdateAgencyTeamConfiguration(AgencyTeam updatedAgencyTeam, string authToken, CancellationToken token);
    Task<ApiResult<bool>> DeleteAgencyTeamConfiguration(Guid agencyTeamId, Guid deletingAgentId, string authToken, CancellationToken token);
    #endregion

    #region InviteAgency
    Task<ApiResult<List<InviteAgency>>> GetSentAgencyInvites(Guid agencyId, string authToken, int skip, int take, CancellationToken token, string searchText = null);
    Task<ApiResult<List<InviteAgency>>> GetReceivedAgencyInvites(Guid agencyId, string authToken, int skip, int take, CancellationToken token, string searchText = null);
    Task<ApiResult<InviteAgency>> UpdateAgencyInviteStatus(InviteAgency inviteAgency, string authToken, CancellationToken token);
    /// <summary>
    /// Returns a bool for an InviteAgency object, while UpdateAgencyInviteStatus returns the
    /// updated InviteAgency.
    /// </summary>
    Task<ApiResult<bool>> CheckInviteSent(InviteAgency inviteAgency, string authToken, CancellationToken token);

    #endregion
    #region Officer Welfare Check
    /// <summary>
    /// IntervalTime and editorId are nullable and isUpdate is required; the call returns a list of
    /// welfare checks even though one is passed in.
    /// </summary>
    Task<ApiResult<List<OfficerWelfareCheck>>> CreateOfficerWelfareCheck(OfficerWelfareCheck officerWelfareCheck, TimeSpan? IntervalTime, bool isUpdate, Guid? editorId, string authToken, CancellationToken token);
    Task<ApiResult<List<OfficerWelfareCheck>>> SendOfficerWelfareCheckAsImmediate(OfficerWelfareCheck officerWelfareCheck, string authToken, CancellationToken token);
    /// <summary>
    /// Deletion is keyed by incident Guid rather than by a welfare-check Guid.
    /// </summary>
    Task<ApiResult<bool>> DeleteOfficerWelfareCheck(Guid incidentId, string authToken, CancellationToken token);
    #endregion

    #region TipLine
    /// <summary>
    /// isGetOpenTip is optional and defaults to false; searchText defaults to null.
    /// </summary>
    Task<ApiResult<List<Tip>>> GetTipsForIncidentAsync(Guid incidentId, string authToken, int skip, int take, CancellationToken token, string searchText = null, bool isGetOpenTip = false);
    Task<ApiResult<List<Tip>>> GetTipsForTipCreatorAsync(Guid agentId, string authToken, int skip, int take, CancellationToken token, string searchText = null);
    Task<ApiResult<List<Tip>>> GetAllTipsAsync(Guid agencyId, Guid agentId, string authToken, int skip, int take, CancellationToken token, string searchText = null);
    Task<ApiResult<Tip>> CreateTipAsync(Tip Tip, Guid creatorId, string authToken, CancellationToken token);
    Task<ApiResult<bool>> UpdateTipAsync(Tip Tip, Guid editorId, string authToken, CancellationToken token);
    /// <summary>
    /// Deletes a list of tip Guids in one call, with a single editorId.
    /// </summary>
    Task<ApiResult<bool>> DeleteTipAsync(List<Guid> tipIds, Guid editorId, string authToken, CancellationToken token);
    /// <summary>
    /// Closing takes a TipStatus and a closeComment but no acting-agent Guid.
    /// </summary>
    Task<ApiResult<bool>> CloseTipAsync(Guid tipId, TipStatus tipStatus, string closeComment, string authToken, CancellationToken token);
    #endregion

    #region TipLineKeyword
    Task<ApiResult<List<Keyword>>> GetAllTipKeywordsAsync(Guid agencyId, string authToken, CancellationToken token);
    Task<ApiResult<Keyword>> CreateTipKeywordAsync(Keyword keyword, string authToken, CancellationToken token);
    Task<ApiResult<Keyword>> UpdateTipKeywordAsync(Keyword keyword, string authToken, CancellationToken token);
    /// <summary>
    /// Deletion passes both the deleting agent's Guid and the agency Guid.
    /// </summary>
    Task<ApiResult<bool>> DeleteTipKeywordAsync(Guid keywordId, Guid deletingAgentId, Guid agencyId, string authToken, CancellationToken token);
    #endregion
    /// <summary>
    /// Takes no arguments and no CancellationToken.
    /// </summary>
    Task ConnectHub();

  }
}
