/*
 * Bindable model for one chat, holding its display details, unread count, online and admin state,
 * and its message and member collections. Most properties raise PropertyChanged through BaseModel
 * on every set, even when the value has not changed. Id, GroupOwnerName and GroupOwnerId are plain
 * auto-properties that never notify.
 */
using GarviTec.Models;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Chat;
using ZaltaTo.Captin.Models.GroupChat;
using ZaltaTo.Captin.Models.Message;
using System;
using System.Collections.ObjectModel;

using Xamarin.Forms.Internals;

namespace GarviTec.Models
{
    [Preserve(AllMembers = true)]
    public class Chat : BaseModel
    {
        /// <summary>
        /// Not observed, so changing it after binding does not update views.
        /// </summary>
        public Guid Id { get; set; }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                // The literal names passed to OnPropertyChanged must match the property names
                // exactly, or bound views miss the update.
                OnPropertyChanged("Name");
            }
        }

        private string profileImage;
        public string ProfileImage
        {
            get
            {
                return profileImage;

            }
            set
            {
                profileImage = value;
                OnPropertyChanged("ProfileImage");
            }
        }

        public string GroupOwnerName { get; set; }
        public Guid GroupOwnerId { get; set; }

        /// <summary>
        /// Held as a string, so the count is shown exactly as given and is not computed or
        /// formatted here.
        /// </summary>
        private string unreadMessageCount;

        public string UnReadMessageCount
        {
            get
            {
                return unreadMessageCount;
            }
            set
            {
                unreadMessageCount = value;
                OnPropertyChanged("UnReadMessageCount");
            }
        }

        private bool isOnline;
        public bool IsOnline
        {
            get
            {
                return isOnline;
            }
            set
            {
                isOnline = value;
                OnPropertyChanged("IsOnline");
            }
        }

        /// <summary>
        /// Nullable, so bindings and callers must handle a missing value.
        /// </summary>
        private DateTime? lastReadDateTime;
        public DateTime? LastReadDateTime
        {
            get
            {
                return lastReadDateTime;
            }
            set
            {
                lastReadDateTime = value;
                OnPropertyChanged("LastReadDateTime");
            }
        }

        /// <summary>
        /// The setter does not convert time zones, so callers must supply a UTC value.
        /// </summary>
        private DateTime createdUTC;
        public DateTime CreatedUTC
        {
            get
            {
                return createdUTC;
            }
            set
            {
                createdUTC = value;
                OnPropertyChanged("CreatedUTC");
            }
        }

        private string message;
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }

        private bool isAdmin;
        public bool IsAdmin
        {
            get
            {
                return isAdmin;
            }
            set
            {
                isAdmin = value;
                OnPropertyChanged("IsAdmin");
            }
        }

        /// <summary>
        /// Replacing a collection raises PropertyChanged; adding or removing items raises only the
        /// collection's own CollectionChanged, which list views observe separately.
        /// </summary>
        private ObservableCollection<PrivateMessage> privateMessages;
        public ObservableCollection<PrivateMessage> PrivateMessages
        {
            get
            {
                return privateMessages;
            }
            set
            {
                privateMessages = value;
                OnPropertyChanged("PrivateMessages");
            }
        }

        /// <summary>
        /// A separate collection of a different message type from PrivateMessages; all the
        /// collections start as null until they are assigned.
        /// </summary>
        private ObservableCollection<PrivateChatMessage> privateChatMessages;
        public ObservableCollection<PrivateChatMessage> PrivateChatMessages
        {
            get
            {
                return privateChatMessages;
            }
            set
            {
                privateChatMessages = value;
                OnPropertyChanged("PrivateChatMessages");
            }
        }

        private ObservableCollection<GroupChatMessage> groupChatMessages;

        public ObservableCollection<GroupChatMessage> GroupChatMessages
        {
            get
            {
                return groupChatMessages;
            }
            set
            {
                groupChatMessages = value;
                OnPropertyChanged("GroupChatMessages");
            }
        }

        /// <summary>
        /// Members are held as Agent objects; this is also null until set.
        /// </summary>
        private ObservableCollection<Agent> groupChatMembers;
        public ObservableCollection<Agent> GroupChatMembers
        {
            get
            {
                return groupChatMembers;
            }
            set
            {
                groupChatMembers = value;
                OnPropertyChanged("GroupChatMembers");
            }
        }

    }
}
