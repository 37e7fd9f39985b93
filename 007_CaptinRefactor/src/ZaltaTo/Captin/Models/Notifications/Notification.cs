/*
 * Represents one notification with a title, description, optional status, and seen and cleared
 * flags. Optional identifiers link it to an incident, welfare check, chat group, lead, team or
 * responding agent. Assigning NotificationType also sets the label NotificationName, and for
 * officer welfare checks it makes the notification visible. Assigning CreatedDateTime converts the
 * given value from UTC to local time before storing it. Type, visibility and creation time raise
 * change notifications; the other fields are plain auto-properties.
 */
using Models.Brief;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Notifications
{
    [Preserve (AllMembers = true)]
    public class Notification : BaseModel
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public Status? Status { get; set; }

        public bool IsCleared { get; set; }

        public bool IsSeen { get; set; }

        private bool isVisible;

        private NotificationType notificationType;

        /// <summary>
        /// Supposed to be the type of notification , like 'OWC' , 'Incident', 'Chat' etc.
        /// </summary>
        /// <value>The type of the notification.</value>
        public NotificationType NotificationType
        {
            get
            {
                return notificationType;
            }

            // The label is derived before the event is raised, so a handler reacting to
            // NotificationType already sees the matching NotificationName, which raises no event
            // of its own. Only OfficerWelfareCheck touches IsVisible, and no type sets it back to
            // false. A welfare check notification switched to another type therefore stays
            // visible.
            set
            {
                notificationType = value;
                NotificationName = GetNotificationName(value);
                if (notificationType == NotificationType.OfficerWelfareCheck)
                {
                    IsVisible = true;
                }
                OnPropertyChanged("NotificationType");
            }
        }

        /// <summary>
        /// Has a public setter, so a direct assignment replaces the derived label until
        /// NotificationType is assigned again.
        /// </summary>
        public string NotificationName { get; set; }

        private DateTime createdDateTime;

        public Guid? IncidentId { get; set; }
        public Guid AgentId { get; set; }

        public Guid? OfficerWelfareCheckId { get; set; }

        public global::ZaltaTo.Captin.Models.OfficerWelfareCheck.OfficerWelfareCheck OfficerWelfareCheck { get; set; }

        public Guid? RecipientId { get; set; }

        public Guid? ChatGroupId { get; set; }

        public Guid? ResponseAgentId { get; set; }

        public ZaltaTo.Captin.Models.Agency.Agent ResponseAgent { get; set; }

        public Guid? InvestigativeLeadId { get; set; }

        public Guid? InvestigativeTeamId { get; set; }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }

            set
            {
                isVisible = value;
                OnPropertyChanged("IsVisible");
            }

        }

        public DateTime CreatedDateTime
        {
            get
            {
                return createdDateTime;
            }

            // The incoming value's Kind is ignored and treated as UTC. With a local offset of
            // UTC−5, assigning 12:00 stores 07:00 local. Reading that value and assigning it back
            // shifts it again, to 02:00, so assign only UTC times.
            set
            {
                createdDateTime = GetUTCtimetoLocal(value);
                OnPropertyChanged("CreatedDateTime");
            }
        }

        /// <summary>
        /// Maps each type to a short category label shared by related types. For example,
        /// ReassignLead, CloseLead and DeleteLead all give "Lead", and the three configuration team
        /// types give "Agency Team". Any value without a case falls through to "Notification".
        /// </summary>
        private string GetNotificationName (NotificationType notificationType)
        {
            switch (notificationType)
            {
                case NotificationType.OfficerWelfareCheck:
                    return "Officer Welfare Check";
                case NotificationType.Message:
                    return "Message";
                case NotificationType.Chat:
                    return "Chat";
                case NotificationType.GroupChat:
                    return "Group Chat";
                case NotificationType.OfficerWelfareCheckResponse:
                    return "WelfareCheck Response";
                case NotificationType.InviteAgency:
                    return "Invite Agency";
                case NotificationType.ResponseToInviteAgency:
                    return "Invitiation Response";
                case NotificationType.RefreshBrief:
                    return "Brief";
                case NotificationType.RefreshLead:
                    return "Lead";
                case NotificationType.CloseIncident:
                    return "Incident";
                case NotificationType.Lead:
                    return "Lead";
                case NotificationType.Team:
                    return "Team";
                case NotificationType.AddIncident:
                    return "Incident";
                case NotificationType.DeleteIncident:
                    return "Incident";
                case NotificationType.RemovedIncident:
                    return "Incident";
                case NotificationType.AssignTeamToLead:
                    return "Lead";
                case NotificationType.RemoveTeamFromLead:
                    return "Lead";
                case NotificationType.ReassignLead:
                    return "Lead";
                case NotificationType.LeadReview:
                    return "Lead";
                case NotificationType.CloseLead:
                    return "Lead";
                case NotificationType.RemoveFromTeam:
                    return "Team";
                case NotificationType.AddBrief:
                    return "Brief";
                case NotificationType.DeleteBrief:
                    return "Brief";
                case NotificationType.MemberRemoved:
                    return "Team";
                case NotificationType.MemberAdded:
                    return "Team";
                case NotificationType.DeleteLead:
                    return "Lead";
                case NotificationType.UpdateBrief:
                    return "Brief";
                case NotificationType.CreateConfigurationTeam:
                    return "Agency Team";
                case NotificationType.UpdateConfigurationTeam:
                    return "Agency Team";
                case NotificationType.DeleteConfigurationTeam:
                    return "Agency Team";
                case NotificationType.CreateTemplate:
                    return "Template";
                case NotificationType.UpdateTemplate:
                    return "Template";
                case NotificationType.DeleteTemplate:
                    return "Template";
                case NotificationType.CreateAgency:
                    return "Agency";
                case NotificationType.UpdateAgency:
                    return "Agency";
                case NotificationType.CreateUser:
                    return "User";
                case NotificationType.UpdateUser:
                    return "User";
                case NotificationType.LockUser:
                    return "User";
                case NotificationType.UnlockUser:
                    return "User";
                case NotificationType.AssignOrRemoveRole:
                    return "User";
                case NotificationType.CreateTip:
                    return "Tip";
                case NotificationType.UpdateTip:
                    return "Tip";
                case NotificationType.DeleteTip:
                    return "Tip";
                case NotificationType.CreateRole:
                    return "Role";
                case NotificationType.UpdateRole:
                    return "Role";
                case NotificationType.DeleteRole:
                    return "Role";
                default:
                    return "Notification";
            }

        }
        /// <summary>
        /// SpecifyKind only relabels the value as UTC without changing its ticks. ToLocalTime then
        /// applies the device's time zone offset for that date, including daylight saving.
        /// </summary>
        private DateTime GetUTCtimetoLocal (DateTime dateTime)
        {
            var dt = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            dt = dt.ToLocalTime();
            return dt;
        }
    }
}
