/*
 * Holds a group chat owned by an agent, with members, messages, unread counts and notifications.
 * It can be linked to an investigative team; InvestigativeTeamId is null when it is not. Only
 * Notifications is created by the constructor. Members, Messages and UnreadGroupChatMessages stay
 * null until assigned, so callers must check them before enumerating.
 */
using Models.Brief;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Notifications;
using ZaltaTo.Captin.Models.Team;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.GroupChat
{
    [Preserve (AllMembers = true)]
    public class ChatGroup : BaseModel
    {
        public ChatGroup ()
        {
            Notifications = new ObservableCollection<Notification> ();
        }

        public string GroupName { get; set; }
        #region from the old chat group backend
        public string GroupImage { get; set; }
        #endregion

        public DateTime CreatedUTC { get; set; }
        public Guid OwnerId { get; set; }
        public virtual Agent Owner { get; set; }
        public Guid? InvestigativeTeamId { get; set; }
        public virtual InvestigativeTeam InvestigativeTeam { get; set; }
        public ObservableCollection<Agent> Members { get; set; }
        #region from the old chat group backend
        public ObservableCollection<GroupChatMessage> Messages { get; set; }
		public ObservableCollection<UnreadGroupChatMessage> UnreadGroupChatMessages { get; set; }
        #endregion

        public ObservableCollection<Notification> Notifications { get; set; }
    }
}
