/*
 * One notification for an agent, with a title, description, seen and cleared flags, a type, an
 * optional response status, and links to what it concerns: incident, welfare check, chat group,
 * invitation, lead and team. Those links are nullable Guids with navigations. The brief, brief
 * update, agency team, template, agency, user and tip ids are plain Guids with no navigations.
 */
namespace ZaltaTo.Captin.Domain.Notification
{
    using System;
    using ZaltaTo.Captin.Domain.OfficerWelfare;
    using ZaltaTo.Captin.Models.Agency;
    using ZaltaTo.Captin.Models.GroupChat;

    public class Notification : BaseEntity<Guid>
    {
        public Notification()
        {
            // New notifications start unseen; IsCleared also starts false by default.
            this.IsSeen = false;
            this.CreatedDateTime = DateTime.UtcNow;
        }

        public String Title { get; set; }

        public String Description { get; set; }

        /// <summary>
        /// Nullable, so null keeps an unset status apart from Available, which is 0.
        /// </summary>
        public Status? Status { get; set; }

        public Boolean IsCleared { get; set; }

        public Boolean IsSeen { get; set; }

        public NotificationType NotificationType { get; set; }

        public Incident Incident { get; set; }

        public Guid? IncidentId { get; set; }

        public Agent Agent { get; set; }

        /// <summary>
        /// AgentId is always required, while RecipientId and ResponseAgentId are optional and can
        /// name other agents.
        /// </summary>
        public Guid AgentId { get; set; }

        public OfficerWelfareCheck OfficerWelfareCheck { get; set; }

        public Guid? OfficerWelfareCheckId { get; set; }

        public Agent Recipient { get; set; }

        public Guid? RecipientId { get; set; }

        public ChatGroup ChatGroup { get; set; }

        public Guid? ChatGroupId { get; set; }

        public Guid? ResponseAgentId { get; set; }

        public Agent ResponseAgent { get; set; }

        public Guid? InviteAgencyId { get; set; }

        public InviteAgency InviteAgency { get; set; }

        public Guid? InvestigativeLeadId { get; set; }

        public InvestigativeLead InvestigativeLead { get; set; }

        public Guid? InvestigativeTeamId { get; set; }

        public InvestigativeTeam InvestigativeTeam { get; set; }

        /// <summary>
        /// These Guids cannot be null, so they hold Guid.Empty when the notification does not
        /// concern such an item.
        /// </summary>
        public Guid BriefId { get; set; }

        public Guid BriefUpdateId { get; set; }

        public Guid AgencyTeamId { get; set; }

        public Guid ConfigurationTemplateId { get; set; }

        public Guid AgencyId { get; set; }

        public Guid UserId { get; set; }

        public Guid TipId { get; set; }
    }
}
