/*
 * Declares one Task-returning method per event, each taking exactly one payload: a typed args
 * object from CaptinMessageArgs, a plain string, or an object array. Several events share one args
 * type, so a handler learns which action happened from the method called, not from the payload
 * type. Because the methods are asynchronous, an implementer can await work before the returned
 * task completes.
 */
using System.Threading.Tasks;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;

namespace ZaltaTo.Captin.Client
{
    /// <summary>
    /// Any implementer must define every member below, so adding a method here breaks each existing
    /// implementation until it adds the same method.
    /// </summary>
    public interface IHubClient
    {
        Task JoinHub(string agentId);

        Task LeaveFromHub(string agentId);

        Task NewActiveUser(UserJoinedArgs userJoinedArgs);

        Task AddUser(UserRefreshArgs userRefreshArgs);

        Task UpdateUser(UserRefreshArgs userRefreshArgs);
        
        Task DeleteUser(UserRefreshArgs userRefreshArgs);

        Task InviteToAgency(InviteToAgencyArgs args);

        Task RefreshInviteAgency(InviteToAgencyArgs args);

        Task AddAgency(AgencyRefreshArgs args);

        Task UpdateAgency(AgencyRefreshArgs args);

        /// <summary>
        /// CreateBriefInfo, UpdateBriefInfo and DeleteBriefInfo take only a string, so the
        /// signature places no structure on what these events carry.
        /// </summary>
        Task CreateBriefInfo(string value);

        Task UpdateBriefInfo(string value);

        Task DeleteBriefInfo(string value);

        Task UpdateCommentIC(string value);

        Task AddBrief(BriefRefreshArgs value);

        Task DeleteBrief(BriefRefreshArgs value);

        Task UpdateBrief(BriefRefreshArgs value);

        Task RecieveGroupChatMessage(GroupChatMessageArgs GroupChatMessageArgs);

        Task NewChatGroup(CreateChatGroupArgs createChatGroupArgs);

        Task UpdateChatGroup(UpdateChatGroupArgs updateChatGroupArgs);

        Task LeftFromChatGroup(LeaveGroupArgs leaveGroupArgs);

        Task DeleteGroup(string value);

        Task RemoveMemberFromGroup(RemoveMemberFromChatGroupArgs removeMemberFromChatGroup);

        Task ChangeAdmin(AssignModeratorToChatGroupArgs assignModeratorToChatGroupArgs);

        Task AssignIncident(string value);

        Task CloseIncident(string value);

        /// <summary>
        /// RemoveIncident receives an untyped object array whose element count and order this
        /// signature does not fix, so a handler should check the length before indexing.
        /// </summary>
        Task RemoveIncident(object[] value);

        /// <summary>
        /// Shares UserDetailsArgs with UpdateUserDetails, so one payload type serves both the
        /// incident notification and the user details change.
        /// </summary>
        Task UpdateIncidentNotification(UserDetailsArgs userDetailsArgs);
        
        /// <summary>
        /// AddIncident, CloseTorrerioIncident, DeleteTorrerioIncident, UpdateIncident and
        /// RefreshOfficers all receive TorrerioIncidentAddArgs, so the only way a handler can tell
        /// these five actions apart is by which method was invoked.
        /// </summary>
        Task AddIncident(TorrerioIncidentAddArgs torrerioIncidentAddArgs);

        Task CloseTorrerioIncident(TorrerioIncidentAddArgs torrerioIncidentAddArgs);

        Task DeleteTorrerioIncident(TorrerioIncidentAddArgs torrerioIncidentAddArgs);

        Task UpdateIncident(TorrerioIncidentAddArgs torrerioIncidentAddArgs);

        Task RefreshOfficers(TorrerioIncidentAddArgs torrerioIncidentAddArgs);

        /// <summary>
        /// Seven lead events, from RefreshLead through CloseTORRERIOLead, share
        /// InvestigativeLeadArgs, so here too the method name carries the action.
        /// </summary>
        Task RefreshLead(InvestigativeLeadArgs investigativeLeadArgs);

        Task LeadReview(InvestigativeLeadArgs investigativeLeadArgs);

        Task AddLead(InvestigativeLeadArgs investigativeLeadArgs);

        Task UpdateLead(InvestigativeLeadArgs investigativeLeadArgs);

        Task DeleteLead(InvestigativeLeadArgs investigativeLeadArgs);

        Task AssignLead(InvestigativeLeadArgs value);

        Task CloseTORRERIOLead(InvestigativeLeadArgs value);

        Task ReceiveMessage(PrivateMessageArgs privateMessageArgs);

        Task UpdateNotes(string value);

        Task RemoveOfficerLocation(string value);

        Task UpdateOfficersLocation(LocationArgs locationArgs);

        Task UpdateMapArea(MapAreaArgs areaArgs);

        Task CreateOfficerWelfareCheck(OfficerWelfareCheckNotificationArgs officerWelfareCheckNotificationArgs);

        Task ReceiveOfficerWelfareCheckNotification(OfficerWelfareCheckNotificationArgs officerWelfareCheckNotificationArgs);

        Task ReceiveOfficerWelfareCheckResponseNotification(OfficerWelfareCheckResponseArgs officerWelfareCheckResponseArgs);

        /// <summary>
        /// Like RemoveIncident, this takes an object array whose layout the signature leaves
        /// undefined.
        /// </summary>
        Task UpdateWelfareScheduledTime(object[] value);

        Task OfficerWelfareInitiateRefresh(OfficerWelfareCheckRefreshArgs offcierWelfareCheckRefreshArgs);

        Task ReceiveChatMessage(PrivateChatMessageArgs privateChatMessageArgs);

        Task UpdateUserDetails(UserDetailsArgs userDetailsArgs);

        Task AddTeam(TeamRefreshArgs teamRefreshArgs);

        Task UpdateTeam(TeamRefreshArgs teamRefreshArgs);

        Task DeleteTeam(TeamRefreshArgs teamRefreshArgs);

        Task AddTemplate(TemplateRefreshArgs teamRefreshArgs);

        Task UpdateTemplate(TemplateRefreshArgs teamRefreshArgs);

        Task DeleteTemplate(TemplateRefreshArgs teamRefreshArgs);

        Task AddTip(TipRefreshArgs tipRefreshArgs);

        Task EditTip(TipRefreshArgs tipRefreshArgs);

        Task DeleteTip(TipRefreshArgs tipRefreshArgs);

        Task RefreshCustomRole(CustomRoleArgs customRoleArgs);

        Task RefreshAppPermission(CustomRoleArgs customRoleArgs);

        Task AddTipKeyword(TipKeywordRefreshArgs tipRefreshArgs);

        Task EditTipKeyword(TipKeywordRefreshArgs tipRefreshArgs);

        Task DeleteTipKeyword(TipKeywordRefreshArgs tipRefreshArgs);

        /// <summary>
        /// The marquee and instruction text updates reuse TipRefreshArgs, the same type the tip
        /// add, edit and delete events receive.
        /// </summary>
        Task UpdateTiplineMarqueeText(TipRefreshArgs tipRefreshArgs);

        Task UpdateTiplineInstructionText(TipRefreshArgs tipRefreshArgs);
    }
}
