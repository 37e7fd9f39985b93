/*
 * Forwards real-time server notifications into the Xamarin.Forms MessagingCenter so that pages and
 * view models can react to them. Each override publishes one or more named messages with this
 * client as the sender. It then returns the base implementation's task, so the base handling still
 * runs after the broadcast. One incoming event can fan out to several messages, such as a list
 * refresh, a badge count and a desktop notification, and they go out in the order written. The
 * class keeps no state of its own; the constructor only hands its dependencies to the base class.
 */
using System.Threading.Tasks;
using ZaltaTo.Captin.Client.Services.Interface;
using ZaltaTo.Captin.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;

namespace ZaltaTo.Captin.Client
{
    /// <summary>
    /// Keeps the linker from stripping members, so overrides that are reached only through the base
    /// class survive linking.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class CaptinClientXamarinForms : CaptinClient
    {
        /// <summary>
        /// Both dependencies go straight to the base class; this subclass adds no fields, only the
        /// publish-then-delegate behaviour.
        /// </summary>
        public CaptinClientXamarinForms(
             ICaptinConnectionManager manager,
             IHttpRepository httpRepository)
             : base(manager, httpRepository)
        {
        }

        /// <summary>
        /// MessagingCenter matches subscribers on the message name, the sender type (here
        /// CaptinClientXamarinForms, inferred from this) and the argument type. A subscriber
        /// registered with a different sender or argument type will not receive it.
        /// </summary>
        public override Task NewActiveUser(UserJoinedArgs userJoinedArgs)
        {
            MessagingCenter.Send(this, "OnlineStatus", userJoinedArgs);
            return base.NewActiveUser(userJoinedArgs);
        }

        public override Task ReceiveOfficerWelfareCheckNotification(OfficerWelfareCheckNotificationArgs args)
        {
            // Message names are compared as exact strings, so subscribers must use this lower-case
            // spelling.
            MessagingCenter.Send(this, "welfareCheck", args);
            return base.ReceiveOfficerWelfareCheckNotification(args);
        }

        public override Task ReceiveOfficerWelfareCheckResponseNotification(OfficerWelfareCheckResponseArgs args)
        {
            MessagingCenter.Send(this, "UpdateOfficerWelfareCheckResponse", args);
            return base.ReceiveOfficerWelfareCheckResponseNotification(args);
        }

        /// <summary>
        /// The payload is the raw object array, so subscribers must register with object[] as their
        /// argument type.
        /// </summary>
        public override Task UpdateWelfareScheduledTime(object[] args)
        {
            MessagingCenter.Send(this, "UpdateWelfareScheduledTime", args);
            return base.UpdateWelfareScheduledTime(args);
        }

        /// <summary>
        /// Publishes the refresh with the incoming args, then a desktop notification carrying only
        /// the agent id. A null value throws at value.AgentId after the first message has gone out,
        /// and the base call is then never reached.
        /// </summary>
        public override Task OfficerWelfareInitiateRefresh(OfficerWelfareCheckRefreshArgs value)
        {
            MessagingCenter.Send(this, "OfficerWelfareInitiateRefresh", value);
            // A new UserDetailsArgs is built with only AgentId set, so desktop-notification
            // subscribers see no other user details from this event.
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = value.AgentId });
            return base.OfficerWelfareInitiateRefresh(value);
        }

        /// <summary>
        /// One chat message yields three messages on the same args instance, in a fixed order: the
        /// conversation update, then the unread count, then the push notification.
        /// </summary>
        public override Task ReceiveChatMessage(PrivateChatMessageArgs privateChatMessageArgs)
        {
            MessagingCenter.Send(this, "UpdateChatMessage", privateChatMessageArgs);
            MessagingCenter.Send(this, "UpdateChatNotificationCount", privateChatMessageArgs);
            MessagingCenter.Send(this, "ShowChatPushNotification", privateChatMessageArgs);
            return base.ReceiveChatMessage(privateChatMessageArgs);
        }

        /// <summary>
        /// Mirrors ReceiveChatMessage for private messages: update, count, then push notification,
        /// all with the same args object.
        /// </summary>
        public override Task ReceiveMessage(PrivateMessageArgs privateMessageArgs)
        {         
            MessagingCenter.Send(this, "UpdateMessage", privateMessageArgs);
            MessagingCenter.Send(this, "UpdateMessageNotificationCount", privateMessageArgs);
            MessagingCenter.Send(this, "ShowMessagePushNotification", privateMessageArgs);
            return base.ReceiveMessage(privateMessageArgs);
        }

        public override Task NewChatGroup(CreateChatGroupArgs createChatGroupArgs)
        {
            MessagingCenter.Send(this, "NewGroup", createChatGroupArgs);
            return base.NewChatGroup(createChatGroupArgs);
        }

        public override Task UpdateChatGroup(UpdateChatGroupArgs updateChatGroupArgs)
        {
            MessagingCenter.Send(this, "UpdateGroup", updateChatGroupArgs);
            return base.UpdateChatGroup(updateChatGroupArgs);
        }

        public override Task RemoveMemberFromGroup(RemoveMemberFromChatGroupArgs removeMemberFromChatGroupArgs)
        {
            MessagingCenter.Send(this, "RemoveMemberFromGroup", removeMemberFromChatGroupArgs);
            return base.RemoveMemberFromGroup(removeMemberFromChatGroupArgs);
        }

        public override Task LeftFromChatGroup(LeaveGroupArgs leaveGroupArgs)
        {
            MessagingCenter.Send(this, "LeftFromGroup", leaveGroupArgs);
            return base.LeftFromChatGroup(leaveGroupArgs);
        }

        /// <summary>
        /// Only the group id string is published, so subscribers must register with string as the
        /// argument type.
        /// </summary>
        public override Task DeleteGroup(string groupId)
        {
            MessagingCenter.Send(this, "DeleteGroup", groupId);
            return base.DeleteGroup(groupId);
        }

        /// <summary>
        /// Fans out like the private chat handlers: message list, unread count, then notification,
        /// each with the same GroupChatMessageArgs.
        /// </summary>
        public override Task RecieveGroupChatMessage(GroupChatMessageArgs args)
        {
            MessagingCenter.Send(this, "RecieveGroupChatMessage", args);
            MessagingCenter.Send(this, "UpdateGroupChatMessageNotificationCount", args);
            MessagingCenter.Send(this, "ShowGroupChatNotification", args);
            return base.RecieveGroupChatMessage(args);
        }

        public override Task ChangeAdmin(AssignModeratorToChatGroupArgs assignModeratorToChatGroupArgs)
        {
            MessagingCenter.Send(this, "ChangeAdmin", assignModeratorToChatGroupArgs);
            return base.ChangeAdmin(assignModeratorToChatGroupArgs);
        }

        public override Task UpdateOfficersLocation(LocationArgs locationArgs)
        {
            MessagingCenter.Send(this, "UpdateLocation", locationArgs);
            return base.UpdateOfficersLocation(locationArgs);
        }

        public override Task UpdateMapArea(MapAreaArgs AreaArgs)
        {
            MessagingCenter.Send(this, "UpdateMapArea", AreaArgs);
            return base.UpdateMapArea(AreaArgs);
        }

        /// <summary>
        /// CreateBriefInfo, UpdateBriefInfo and DeleteBriefInfo all publish "RefreshBrief" with the
        /// same string. One subscriber therefore handles all three and cannot tell from the message
        /// which operation happened.
        /// </summary>
        public override Task CreateBriefInfo(string value)
        {
            MessagingCenter.Send(this, "RefreshBrief", value);
            return base.CreateBriefInfo(value);
        }

        public override Task UpdateBriefInfo(string value)
        {
            MessagingCenter.Send(this, "RefreshBrief", value);
            return base.UpdateBriefInfo(value);
        }

        public override Task DeleteBriefInfo(string value)
        {
            MessagingCenter.Send(this, "RefreshBrief", value);
            return base.DeleteBriefInfo(value);
        }

        /// <summary>
        /// Refreshes leads for the incident and then updates the lead badge.
        /// </summary>
        public override Task RefreshLead(InvestigativeLeadArgs args)
        {
            MessagingCenter.Send(this, "RefreshLeadByIncidentId", args);
            // The argument here is AgentId itself, not its string form, so the count subscriber's
            // argument type must match that property's type.
            MessagingCenter.Send(this, "UpdateLeadNotificationCount", args.AgentId);
            return base.RefreshLead(args);
        }

        public override Task LeadReview(InvestigativeLeadArgs args)
        {
            // A fresh InvestigativeLeadArgs holding only LeadId and AgentId is published, so any
            // other fields on the incoming args do not reach "LeadReviewByFieldOfficer"
            // subscribers.
            MessagingCenter.Send(this, "LeadReviewByFieldOfficer", new InvestigativeLeadArgs { LeadId = args.LeadId, AgentId = args.AgentId });
            MessagingCenter.Send(this, "UpdateLeadNotificationCount", args.AgentId);
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = args.AgentId });
            return base.LeadReview(args);
        }

        /// <summary>
        /// Sends four messages in order: the lead itself, the lead badge, a desktop notification
        /// and a tips refresh.
        /// </summary>
        public override Task AddLead(InvestigativeLeadArgs args)
        {
            MessagingCenter.Send(this, "AddLead", args);
            MessagingCenter.Send(this, "UpdateLeadNotificationCount", args.AgentId);
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = args.AgentId });
            // The incident id goes out as a string, for example an IncidentId of 42 becomes "42".
            // The tip handlers publish "UpdateTips" the same way, so one subscriber serves both
            // lead and tip changes.
            MessagingCenter.Send(this, "UpdateTips", args.IncidentId.ToString());
            return base.AddLead(args);
        }

        /// <summary>
        /// Same four-message fan-out as AddLead, including the tips refresh keyed by the incident
        /// id string.
        /// </summary>
        public override Task UpdateLead(InvestigativeLeadArgs args)
        {
            MessagingCenter.Send(this, "UpdateLead", args);
            MessagingCenter.Send(this, "UpdateLeadNotificationCount", args.AgentId);
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = args.AgentId });
            MessagingCenter.Send(this, "UpdateTips", args.IncidentId.ToString());
            return base.UpdateLead(args);
        }

        /// <summary>
        /// Unlike add and update, deleting a lead does not publish "UpdateTips"; only the lead,
        /// badge and desktop messages go out.
        /// </summary>
        public override Task DeleteLead(InvestigativeLeadArgs args)
        {
            MessagingCenter.Send(this, "DeleteLead", args);
            MessagingCenter.Send(this, "UpdateLeadNotificationCount", args.AgentId);
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = args.AgentId });
            return base.DeleteLead(args);
        }

        /// <summary>
        /// Publishes the lead, badge and desktop messages without a tips refresh, like DeleteLead.
        /// </summary>
        public override Task AssignLead(InvestigativeLeadArgs args)
        {
            MessagingCenter.Send(this, "AssignLead", args);
            MessagingCenter.Send(this, "UpdateLeadNotificationCount", args.AgentId);
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = args.AgentId });
            return base.AssignLead(args);
        }

        /// <summary>
        /// Same three-message pattern as AssignLead, under its own message name.
        /// </summary>
        public override Task CloseTORRERIOLead(InvestigativeLeadArgs args)
        {
            MessagingCenter.Send(this, "CloseTORRERIOLead", args);
            MessagingCenter.Send(this, "UpdateLeadNotificationCount", args.AgentId);
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = args.AgentId });
            return base.CloseTORRERIOLead(args);
        }

        public override Task UpdateUserDetails(UserDetailsArgs args)
        {
            // "UpdateUser" is also published by UpdateUser with UserRefreshArgs. Because
            // subscriptions are keyed by argument type, a subscriber for UserDetailsArgs does not
            // see those, and the reverse also holds.
            MessagingCenter.Send(this, "UpdateUser", args);
            return base.UpdateUserDetails(args);
        }

        public override Task AddUser(UserRefreshArgs args)
        {
            MessagingCenter.Send(this, "AddUser", args);
            return base.AddUser(args);
        }

        public override Task UpdateUser(UserRefreshArgs args)
        {
            MessagingCenter.Send(this, "UpdateUser", args);
            return base.UpdateUser(args);
        }

        public override Task DeleteUser(UserRefreshArgs args)
        {
            MessagingCenter.Send(this, "DeleteUser", args);
            return base.DeleteUser(args);
        }

        public override Task AssignIncident(string value)
        {
            // The assignment payload is a plain string, and AddIncident publishes the same message
            // name in the same string shape.
            MessagingCenter.Send(this, "AssignIncident", value);
            return base.AssignIncident(value);
        }

        public override Task CloseIncident(string value)
        {
            MessagingCenter.Send(this, "CloseIncident", value);
            return base.CloseIncident(value);
        }

        public override Task RemoveIncident(object[] value)
        {
            // The message name "RemoveFromIncident" differs from the method name, so subscribers
            // must listen for this string.
            MessagingCenter.Send(this, "RemoveFromIncident", value);
            return base.RemoveIncident(value);
        }

        public override Task UpdateIncidentNotification(UserDetailsArgs value)
        {
            MessagingCenter.Send(this, "UpdateIncidentNotification", value);
            return base.UpdateIncidentNotification(value);
        }

        /// <summary>
        /// A new incident also raises "AssignIncident", so assignment subscribers refresh without a
        /// separate assignment event.
        /// </summary>
        public override Task AddIncident(TorrerioIncidentAddArgs value)
        {
            MessagingCenter.Send(this, "AddIncident", value);
            // AgentId is turned into a string to match the string argument type that
            // AssignIncident publishes; a string subscriber would miss a non-string payload.
            MessagingCenter.Send(this, "AssignIncident", value.AgentId.ToString());
            return base.AddIncident(value);
        }

        public override Task CloseTorrerioIncident(TorrerioIncidentAddArgs value)
        {
            MessagingCenter.Send(this, "CloseTorrerioIncident", value);
            return base.CloseTorrerioIncident(value);
        }

        public override Task DeleteTorrerioIncident(TorrerioIncidentAddArgs value)
        {
            MessagingCenter.Send(this, "DeleteTorrerioIncident", value);
            return base.DeleteTorrerioIncident(value);
        }

        public override Task UpdateIncident(TorrerioIncidentAddArgs value)
        {
            MessagingCenter.Send(this, "UpdateIncident", value);
            return base.UpdateIncident(value);
        }

        public override Task RefreshOfficers(TorrerioIncidentAddArgs value)
        {
            MessagingCenter.Send(this, "RefreshOfficers", value);
            return base.RefreshOfficers(value);
        }

        public override Task UpdateCommentIC(string value)
        {
            // The message name is "UpdateComments", not the method name.
            MessagingCenter.Send(this, "UpdateComments", value);
            return base.UpdateCommentIC(value);
        }

        public override Task UpdateNotes(string value)
        {
            // Published under "UpdateNotesandDigitalArtifacts" with the raw string value.
            MessagingCenter.Send(this, "UpdateNotesandDigitalArtifacts", value);
            return base.UpdateNotes(value);
        }

        public override Task AddBrief(BriefRefreshArgs value)
        {
            MessagingCenter.Send(this, "AddBrief", value);
            // The brief badge receives AgentId as a string, whereas the lead badge receives
            // AgentId unconverted, so the two count subscribers register different argument types.
            MessagingCenter.Send(this, "UpdateBriefNotificationCount", value.AgentId.ToString());
            return base.AddBrief(value);
        }

        public override Task DeleteBrief(BriefRefreshArgs value)
        {
            MessagingCenter.Send(this, "DeleteBrief", value);
            MessagingCenter.Send(this, "UpdateBriefNotificationCount", value.AgentId.ToString());
            return base.DeleteBrief(value);
        }

        /// <summary>
        /// Of the three brief handlers, only UpdateBrief also sends a desktop notification.
        /// </summary>
        public override Task UpdateBrief(BriefRefreshArgs value)
        {
            MessagingCenter.Send(this, "UpdateBrief", value);
            MessagingCenter.Send(this, "UpdateBriefNotificationCount", value.AgentId.ToString());
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = value.AgentId });
            return base.UpdateBrief(value);
        }

        public override Task InviteToAgency(InviteToAgencyArgs value)
        {
            // The message name "InviteAgency" is shorter than the method name.
            MessagingCenter.Send(this, "InviteAgency", value);
            return base.InviteToAgency(value);
        }

        public override Task RefreshInviteAgency(InviteToAgencyArgs value)
        {
            MessagingCenter.Send(this, "RefreshInviteAgency", value);
            return base.RefreshInviteAgency(value);
        }

        public override Task RemoveOfficerLocation(string value)
        {
            MessagingCenter.Send(this, "RemoveOfficerLocation", value);
            return base.RemoveOfficerLocation(value);
        }

        /// <summary>
        /// The agency, team and template handlers each map one event to one message of the same
        /// name with the args passed through unchanged.
        /// </summary>
        public override Task AddAgency(AgencyRefreshArgs args)
        {
            MessagingCenter.Send(this, "AddAgency", args);
            return base.AddAgency(args);
        }

        public override Task UpdateAgency(AgencyRefreshArgs args)
        {
            MessagingCenter.Send(this, "UpdateAgency", args);
            return base.UpdateAgency(args);
        }

        public override Task AddTeam(TeamRefreshArgs args)
        {
            MessagingCenter.Send(this, "AddTeam", args);
            return base.AddTeam(args);
        }

        public override Task UpdateTeam(TeamRefreshArgs args)
        {
            MessagingCenter.Send(this, "UpdateTeam", args);
            return base.UpdateTeam(args);
        }

        public override Task DeleteTeam(TeamRefreshArgs args)
        {
            MessagingCenter.Send(this, "DeleteTeam", args);
            return base.DeleteTeam(args);
        }

        public override Task AddTemplate(TemplateRefreshArgs args)
        {
            MessagingCenter.Send(this, "AddTemplate", args);
            return base.AddTemplate(args);
        }

        public override Task UpdateTemplate(TemplateRefreshArgs args)
        {
            MessagingCenter.Send(this, "UpdateTemplate", args);
            return base.UpdateTemplate(args);
        }

        public override Task DeleteTemplate(TemplateRefreshArgs args)
        {
            MessagingCenter.Send(this, "DeleteTemplate", args);
            return base.DeleteTemplate(args);
        }

        /// <summary>
        /// RefreshCustomRole and RefreshAppPermission share CustomRoleArgs but use distinct message
        /// names, so each subscriber picks one by name.
        /// </summary>
        public override Task RefreshCustomRole(CustomRoleArgs args)
        {
            MessagingCenter.Send(this, "RefreshCustomRole", args);
            return base.RefreshCustomRole(args);
        }

        public override Task RefreshAppPermission(CustomRoleArgs args)
        {
            MessagingCenter.Send(this, "RefreshAppPermission", args);
            return base.RefreshAppPermission(args);
        }

        /// <summary>
        /// Each tip change publishes the tip message, a desktop notification carrying only the
        /// agent id, and a tips refresh keyed by the incident id string.
        /// </summary>
        public override Task AddTip(TipRefreshArgs args)
        {
            MessagingCenter.Send(this, "AddTip", args);
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = args.AgentId });
            MessagingCenter.Send(this, "UpdateTips", args.IncidentId.ToString());
            return base.AddTip(args);
        }

        /// <summary>
        /// Same three messages as AddTip, under "DeleteTip".
        /// </summary>
        public override Task DeleteTip(TipRefreshArgs args)
        {
            MessagingCenter.Send(this, "DeleteTip", args);
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = args.AgentId });
            MessagingCenter.Send(this, "UpdateTips", args.IncidentId.ToString());
            return base.DeleteTip(args);
        }

        /// <summary>
        /// Same three messages as AddTip, under "EditTip".
        /// </summary>
        public override Task EditTip(TipRefreshArgs args)
        {
            MessagingCenter.Send(this, "EditTip", args);
            MessagingCenter.Send(this, "UpdateDesktopNotification", new UserDetailsArgs { AgentId = args.AgentId });
            MessagingCenter.Send(this, "UpdateTips", args.IncidentId.ToString());
            return base.EditTip(args);
        }

        /// <summary>
        /// AddTipKeyword and EditTipKeyword both publish "AddOrUpdateTipKeyword", so one subscriber
        /// handles inserts and edits alike.
        /// </summary>
        public override Task AddTipKeyword(TipKeywordRefreshArgs args)
        {
            MessagingCenter.Send(this, "AddOrUpdateTipKeyword", args);
            return base.AddTipKeyword(args);
        }

        public override Task EditTipKeyword(TipKeywordRefreshArgs args)
        {
            MessagingCenter.Send(this, "AddOrUpdateTipKeyword", args);
            return base.EditTipKeyword(args);
        }

        public override Task DeleteTipKeyword(TipKeywordRefreshArgs args)
        {
            // Deletion has its own message name, unlike add and edit.
            MessagingCenter.Send(this, "DeleteTipKeyword", args);
            return base.DeleteTipKeyword(args);
        }

        /// <summary>
        /// Published as "UpdateMarqueeText"; the subscriber must register with TipRefreshArgs.
        /// </summary>
        public override Task UpdateTiplineMarqueeText(TipRefreshArgs args)
        {
            MessagingCenter.Send(this, "UpdateMarqueeText", args);
            return base.UpdateTiplineMarqueeText(args);
        }

        public override Task UpdateTiplineInstructionText(TipRefreshArgs args)
        {
            // Published as "UpdateInstructionText" with the same TipRefreshArgs type used for the
            // marquee text.
            MessagingCenter.Send(this, "UpdateInstructionText", args);
            return base.UpdateTiplineInstructionText(args);
        }
    }
}
