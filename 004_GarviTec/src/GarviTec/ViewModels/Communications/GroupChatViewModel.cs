/*
 * Runs one group chat screen. It loads a group's details and message history through the Captin
 * client and turns each stored GroupChatMessage into a Syncfusion TextMessage or ImageMessage in
 * Messages. Older pages are added at the top, and outgoing text and images go through
 * SendButtonClicked and SendMessage, which first uploads local image paths with UploadFileInAzure.
 * MessagingCenter subscriptions set up in the constructor keep the member list, name, image, admin
 * flag and incoming messages in step with the client and with the add, edit and rename pages. The
 * initial load and LoadMoreGroupMessages share the skip counter for paging. Every client call gets
 * the one cancelToken, which is checked before most server failure popups are shown.
 */
namespace GarviTec.ViewModels.Communications
{
    using GarviTec.Commands;
    using GarviTec.DependencyInjection;
    using GarviTec.Enums;
    using GarviTec.Helper;
    using GarviTec.Models;
    using GarviTec.Views.Communications;
    using Plugin.FilePicker;
    using Plugin.Media;
    using Plugin.Media.Abstractions;
    using Plugin.Permissions.Abstractions;
    using ZaltaTo.Captin.Client;
    using ZaltaTo.Captin.Client.Services.Response;
    using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
    using ZaltaTo.Captin.Infrastructure.Helper;
    using ZaltaTo.Captin.Messages.CaptinMessageArgs;
    using ZaltaTo.Captin.Models;
    using ZaltaTo.Captin.Models.Agency;
    using ZaltaTo.Captin.Models.GroupChat;
    using ZaltaTo.Captin.Models.Notifications;
    using ZaltaTo.Captin.Models.Resources;
    using Syncfusion.ListView.XForms;
    using Syncfusion.XForms.Chat;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using DeviceInfo = Xamarin.Essentials.DeviceInfo;
    using PermissionStatus = Xamarin.Essentials.PermissionStatus;

    /// <summary>
    /// Preserve(AllMembers = true) tells the Xamarin linker to keep every member, because the view
    /// reaches the commands and properties only through data binding. Two message collections are
    /// kept side by side. GroupChatMessages holds the server models, and their Content may be
    /// rewritten in place with an access signature. Messages holds the rendered bubbles, and only
    /// the methods here append or insert into it.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class GroupChatViewModel : BaseViewModel
    {
        #region Private fields

        /// <summary>
        /// membersCount filed.
        /// </summary>
        private int membersCount;

        /// <summary>
        /// Can Send Message variable.
        /// </summary>
        private bool canSendMessage = true;

        /// <summary>
        /// Can send attachments variable.
        /// </summary>
        private bool canAddAttachments = true;

        /// <summary>
        /// The number of message/notifications to be taken.
        /// </summary>
        private int take = TorrerioData.LoadItemCount;

        /// <summary>
        /// The loadMoreBehavior filed.
        /// </summary>
        private LoadMoreOption loadMoreBehavior;

        /// <summary>
        /// The isLoadMoreGroupMessages filed.
        /// </summary>
        private bool isLoadMoreGroupMessages;

        /// <summary>
        /// The skip filed.
        /// </summary>
        private int skip;

        /// <summary>
        /// The isOpenMultipleWindow filed.
        /// </summary>
        private bool isOpenMultipleWindow;

        /// <summary>
        /// field for GroupImage.
        /// </summary>
        private string groupImage;

        /// <summary>
        /// The groupName.
        /// </summary>
        private string groupName;

        /// <summary>
        /// The messages.
        /// </summary>
        private ObservableCollection<object> messages;

        /// <summary>
        /// The current user.
        /// </summary>
        private Author currentUser;

        /// <summary>
        /// The chat message.
        /// </summary>
        private string chatMessage;

        /// <summary>
        /// The groupMembers.
        /// </summary>
        private ObservableCollection<Agent> groupMembers;

        /// <summary>
        /// The member names.
        /// </summary>
        private string memberNames;

        /// <summary>
        /// The group chat messages.
        /// </summary>
        private ObservableCollection<GroupChatMessage> groupChatMessages;

        /// <summary>
        /// Cancellation Token object.
        /// </summary>
        private CancellationTokenSource cancelToken;

        /// <summary>
        /// The isGroupAdmin.
        /// </summary>
        private bool isGroupAdmin;

        /// <summary>
        /// The chat.
        /// </summary>
        private Chat chat;

        /// <summary>
        /// The isSendButtonEnabled.
        /// </summary>
        private bool isSendButtonEnabled;

        /// <summary>
        /// Reference to Navigation.
        /// </summary>
        private INavigation Navigation;
        #endregion

        /// <summary>
        /// The chat group id.
        /// </summary>
        public Guid chatgroupId;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupChatViewModel"/> class.
        /// </summary>
        /// <param name="_chat"></param>
        /// <param name="groupId"></param>
        /// <param name="navigation"></param>
        /// <param name="isOpenMultipleWindow"></param>
        public GroupChatViewModel(Chat _chat, Guid? groupId, INavigation navigation, bool isOpenMultipleWindow = false)
        {
            this.Navigation = navigation;
            // IsBusy is raised for setup and cleared at the end of the constructor. The history
            // load in GetandGenerateMessages is only queued to the main thread, so it runs after
            // the constructor returns and sets IsBusy itself.
            this.IsBusy = true;
            this.Messages = new ObservableCollection<object>();
            // This single Author instance marks the local user's own bubbles, because every
            // self-sent entry in this class reuses it rather than creating a new Author.
            this.CurrentUser = new Author();
            // One token source is shared by all client calls of this instance, and its
            // IsCancellationRequested decides whether server failures are reported.
            this.cancelToken = new CancellationTokenSource();
            this.Chat = _chat;
            this.IsOpenMultipleWindow = isOpenMultipleWindow;
            // In a multiple-window host no history is loaded here, so the chat, name, image and
            // members stay as passed until a subscription below changes them.
            if (!IsOpenMultipleWindow)
            {
                this.GetandGenerateMessages(groupId);
            }

            this.BackButtonCommand = new DelegateCommand(this.PopupView);
            this.ShowGroupMemberCommand = new DelegateCommand(this.ShowGroupMembers);
            this.AttachmentCommand = new DelegateCommand(this.AddAttachment);
            this.CameraCommand = new DelegateCommand(this.OpenCamera);
            // SendCommand is a Xamarin Command whose canExecute delegate reads IsSendButtonEnabled
            // each time it is queried. It must be assigned before IsSendButtonEnabled is first
            // set, because that setter casts SendCommand and calls ChangeCanExecute on it.
            this.SendCommand = new Command(this.SendButtonClicked, this.CanExecuteSendButton());
            this.AddMemberCommand = new DelegateCommand(this.AddMember);
            MessagingCenter.Subscribe<object, ObservableCollection<object>>(this, "GroupChatSelectedPhotos", async (sender, selectedPhotos) =>
            {
                // Selected photos arrive as plain objects, and only Photo items are sent. Each
                // send is awaited, so the uploads run one after another in selection order. These
                // calls go to SendMessage directly rather than through SendButtonClicked, so the
                // canSendMessage flag is not consulted.
                foreach (var item in selectedPhotos)
                {
                    var image = item as Photo;
                    if (image != null)
                    {
                        try
                        {
                            await this.SendMessage(image.Path);
                        }
                        catch (Exception ex)
                        {
                            // A failure on one photo clears IsBusy and shows its message, and then
                            // the loop goes on with the next photo.
                            this.IsBusy = false;
                            await ShowPopup("Alert", ex.Message, "Ok");
                        }
                    }
                }
            });

            // Subscribe the updated members from add page.
            MessagingCenter.Subscribe<AddGroupParticipantViewModel, ObservableCollection<object>>(this, "GroupMembers", (sender, selectedGroupMembers) =>
            {
                // Adding members calls the server and changes bound collections, so the work is
                // moved to the main thread and the handler itself returns at once.
                Device.BeginInvokeOnMainThread(async () => await this.AddMembersToChatGroup(selectedGroupMembers));
            });

            // Subscribe the updated members from edit page.
            MessagingCenter.Subscribe<EditGroupViewModel, ObservableCollection<Agent>>(this, "NewGroupMembers", (sender, newGroupMembers) =>
            {
                 // The edit page's list replaces GroupMembers outright, and the names and count
                 // are then recomputed from the new collection.
                 this.GroupMembers = newGroupMembers;
                 this.UpdateMemberNames(this.GroupMembers);
                 this.MembersCount = this.GroupMembers.Count;
            });

            // Subscribe removed member from edit page.
            MessagingCenter.Subscribe<EditGroupViewModel, Agent>(this, "RemoveGroupMember", (sender, member) =>
            {
                // No member is removed in this handler. The names and count are recomputed from
                // GroupMembers as it currently stands.
                this.UpdateMemberNames(this.GroupMembers);
                this.MembersCount = this.GroupMembers.Count;
            });

            MessagingCenter.Subscribe<EditGroupNameViewModel, Chat>(this, "UpdateProfile", (sender, args) =>
            {
                // The values come from this.chat rather than from args, so the header shows
                // whatever the current Chat instance holds.
                this.GroupImage = this.chat.ProfileImage;
                this.GroupName = this.chat.Name;
            });

            // Subscribes the create group args from client.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, CreateChatGroupArgs>(this, "NewGroup", (sender, args) =>
            {
                // Events for other groups are ignored by comparing chat ids. GetAgent is started
                // on the main thread and adds the new user only if that user is not already a
                // member.
                if (args != null && this.chat.Id == args.Id)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.GetAgent(args.UserId);
                    });
                }
            });

            // Subscribes the remove member from group chat args from client.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, RemoveMemberFromChatGroupArgs>(this, "RemoveMemberFromGroup", (sender, args) =>
            {
                if (args != null && this.chat.Id == args.Id)
                {
                    // The member is removed from chat.GroupChatMembers by id. GenerateGroupMembers
                    // then binds GroupMembers to that same collection and recomputes count and
                    // names, even when no member matched.
                    var member = this.chat.GroupChatMembers.FirstOrDefault(s => s.Id == args.MemberId);
                    if (member != null)
                    {
                        this.chat.GroupChatMembers.Remove(member);
                    }

                    this.GenerateGroupMembers(this.chat.GroupChatMembers);
                }
            });

            // Subscribes the leave group args from client.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, LeaveGroupArgs>(this, "LeftFromGroup", (sender, args) =>
            {
                // Unlike the id-based handlers, this one finds the group by comparing Name with
                // args.GroupName.
                if (args != null && this.chat.Name.Equals(args.GroupName))
                {
                    var member = this.chat.GroupChatMembers.FirstOrDefault(s => s.Id == args.UserId);

                    if (member != null)
                    {
                        this.chat.GroupChatMembers.Remove(member);
                    }

                    this.GenerateGroupMembers(this.chat.GroupChatMembers);
                }
            });

            // Subscribes the update group chat from client.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UpdateChatGroupArgs>(this, "UpdateGroup", (sender, args) =>
            {
                if (args != null && this.chat.Id == args.Id)
                {
                    this.GroupName = args.GroupName;
                    // A null image stays null, and a value already containing "?sv=" is kept as
                    // is. Any other value has the result of GetFileAccessSignature appended, the
                    // same rule applied to image messages elsewhere in this class.
                    this.GroupImage = args.GroupImage == null || args.GroupImage.Contains("?sv=") ? args.GroupImage : args.GroupImage + KeyVaultManager.GetFileAccessSignature(args.GroupImage);
                }
            });

            // Subscribes the send message service from client.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, GroupChatMessageArgs>(this, "RecieveGroupChatMessage", (sender, args) =>
            {
                // Messages from the current agent are skipped, since SendMessage already records
                // those. Only messages addressed to this chat's id pass the filter.
                if (args != null && TorrerioData.AgentId != args.UserId && this.Chat.Id == args.Id)
                {
                    var groupId = args.Id;
                    var senderId = args.UserId;
                    var message = args.MessageContent;
                    var senderName = args.Username;
                    var profileImageUri = args.ProfileImage;

                    // The list may still be null if the history load failed or has not run yet, so
                    // it is created before the append.
                    if (this.GroupChatMessages == null)
                    {
                        this.GroupChatMessages = new ObservableCollection<GroupChatMessage>();
                    }

                    // The incoming message is appended before rendering because
                    // UpdateRecievedMessages draws the last element of GroupChatMessages, not the
                    // args.
                    this.GroupChatMessages.Add(new GroupChatMessage
                        {
                            ChatGroupId = groupId,
                            Content = message,
                            SenderId = senderId,
                            SenderName = senderName,
                            SenderProfileImage = profileImageUri,
                            TimeStamp = args.TimeStamp
                        });
                    this.UpdateRecievedMessages(senderName, profileImageUri);
                    // Because the message is seen while the chat is open, the server unread count
                    // is reset, the notification is marked seen, and the local count and the
                    // UpdateUnreadMessageCount listeners are set to "0".
                    this.UpdateUnreadGroupChatMessageCount();
                    this.UpdateSeenNotification();
                    if (this.Chat != null)
                    {
                        this.Chat.UnReadMessageCount = "0";
                    }

                    MessagingCenter.Send<GroupChatViewModel, string>(this, "UpdateUnreadMessageCount", "0");
                    // UpdateRecentGroupChatMessage listeners receive the whole GroupChatMessages
                    // collection, now ending with the message just received.
                    MessagingCenter.Send<GroupChatViewModel, ObservableCollection<GroupChatMessage>>(this, "UpdateRecentGroupChatMessage", this.GroupChatMessages);
                }
            });

            // Subscribes to Change admin service from client.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, AssignModeratorToChatGroupArgs>(this, "ChangeAdmin", (sender, args) =>
            {
                // The admin flag is only set here, never cleared, and only when the new moderator
                // is the current agent. The group is matched by Name, not Id.
                if (args != null && TorrerioData.AgentId == args.ModeratorId && this.Chat.Name.Equals(args.GroupName))
                {
                    this.IsGroupAdmin = true;
                }
            });

            this.IsBusy = false;
        }

        /// <summary>
        /// Gets or sets the BackButtonCommand property.
        /// </summary>
        public DelegateCommand BackButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets the ShowGroupMemberCommand property.
        /// </summary>
        public DelegateCommand ShowGroupMemberCommand { get; set; }

        /// <summary>
        /// Gets or sets the AddMemberCommand property.
        /// </summary>
        public DelegateCommand AddMemberCommand { get; set; }

        /// <summary>
        /// Gets or sets the AttachmentCommand command.
        /// </summary>
        public DelegateCommand AttachmentCommand { get; set; }

        /// <summary>
        /// Gets or sets the CameraCommand command.
        /// </summary>
        public DelegateCommand CameraCommand { get; set; }

        /// <summary>
        /// Gets or sets the Send command.
        /// </summary>
        public ICommand SendCommand { get; set; }

        /// <summary>
        /// Gets or sets the CloseCommand command.
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Gets or sets the LoadMoreGroupMessagesCommand command.
        /// </summary>
        public ICommand LoadMoreGroupMessagesCommand { get; set; }

        /// <summary>
        /// Gets or sets the IsLoadMoreMessages.
        /// </summary>
        public bool IsLoadMoreGroupMessages
        {
            get
            {
                return this.isLoadMoreGroupMessages;
            }

            set
            {
                // The backing field is stored before the change is raised so that bound listeners
                // read the new value; the same order holds for every setter below.
                this.isLoadMoreGroupMessages = value;
                OnPropertyChanged("IsLoadMoreGroupMessages");
            }
        }

        /// <summary>
        /// Gets or sets the LoadMoreBehavior.
        /// </summary>
        public LoadMoreOption LoadMoreBehavior
        {
            get
            {
                return this.loadMoreBehavior;
            }

            set
            {
                this.loadMoreBehavior = value;
                OnPropertyChanged("LoadMoreBehavior");
            }
        }

        /// <summary>
        /// Gets or sets the GroupImage property.
        /// </summary>
        public string GroupImage
        {
            get { return groupImage; }
            set
            {
                groupImage = value;
                OnPropertyChanged("GroupImage");
            }
        }

        /// <summary>
        /// Gets or sets the GroupName property.
        /// </summary>
        public string GroupName
        {
            get { return groupName; }
            set
            {
                groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        /// <summary>
        /// Gets or sets the MembersCount property.
        /// </summary>
        public int MembersCount
        {
            get
            {
                return this.membersCount;
            }

            set
            {
                this.membersCount = value;
                OnPropertyChanged("MembersCount");
            }
        }

        /// <summary>
        /// Gets or sets the CurrentUser property.
        /// </summary>
        public Author CurrentUser
        {
            get { return currentUser; }
            set
            {
                currentUser = value;
                OnPropertyChanged("CurrentUser");
            }
        }

        /// <summary>
        /// Gets or sets the Messages property.
        /// </summary>
        public ObservableCollection<object> Messages
        {
            get { return messages; }
            set
            {
                messages = value;
                OnPropertyChanged("Messages");
            }
        }

        /// <summary>
        /// Gets or sets the ChatMessage property.
        /// </summary>
        public string ChatMessage
        {
            get { return chatMessage; }
            set
            {
                chatMessage = value;
                // The send button is enabled only when the text has at least one non-whitespace
                // character. For example, "hi" enables it, while "" or "   " disables it.
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrWhiteSpace(value))
                {
                    this.IsSendButtonEnabled = true;
                }
                else
                {
                    this.IsSendButtonEnabled = false;
                }

                OnPropertyChanged("ChatMessage");
            }
        }

        /// <summary>
        /// Gets or sets the GroupMembers property.
        /// </summary>
        public ObservableCollection<Agent> GroupMembers
        {
            get { return groupMembers; }
            set
            {
                groupMembers = value;
                OnPropertyChanged("GroupMembers");
            }
        }

        /// <summary>
        /// Gets or sets the MemberNames property.
        /// </summary>
        public string MemberNames
        {
            get
            {
                return this.memberNames;
            }

            set
            {
                this.memberNames = value;
                OnPropertyChanged("MemberNames");
            }
        }

        /// <summary>
        /// Gets or sets the GroupChatMessages property.
        /// </summary>
        public ObservableCollection<GroupChatMessage> GroupChatMessages
        {
            get { return groupChatMessages; }
            set
            {
                groupChatMessages = value;
                OnPropertyChanged("GroupChatMessages");
            }
        }

        /// <summary>
        /// Gets or sets the IsGroupAdmin property.
        /// </summary>
        public bool IsGroupAdmin
        {
            get { return isGroupAdmin; }
            set
            {
                isGroupAdmin = value;
                OnPropertyChanged("IsGroupAdmin");
            }
        }

        /// <summary>
        /// Gets or sets the Chat property.
        /// </summary>
        public Chat Chat
        {
            get
            {
                return this.chat;
            }

            set
            {
                this.chat = value;
                OnPropertyChanged("Chat");
            }
        }

        /// <summary>
        /// Gets or sets the IsSendButtonEnabled property.
        /// </summary>
        public bool IsSendButtonEnabled
        {
            get { return isSendButtonEnabled; }
            set
            {
                // The field is stored before ChangeCanExecute is raised so that the command's
                // canExecute delegate sees the new value.
                isSendButtonEnabled = value;
                ((Command)SendCommand).ChangeCanExecute();
                OnPropertyChanged("IsSendButtonEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the IsOpenMultipleWindow property.
        /// </summary>
        public bool IsOpenMultipleWindow
        {
            get
            {
                return this.isOpenMultipleWindow;
            }

            set
            {
                this.isOpenMultipleWindow = value;
                OnPropertyChanged("IsOpenMultipleWindow");
            }
        }

        /// <summary>
        /// Gets the message and group chat members then add messages.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        private void GetandGenerateMessages(Guid? groupId)
        {
            // The whole load runs as a main-thread callback, so bound properties and Messages
            // change on the UI thread. With a groupId the chat is fetched again and replaces Chat,
            // which becomes null on failure so the block below is skipped. Without a groupId the
            // Chat passed to the constructor is used as is.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (groupId.HasValue)
                {
                    var updatedChat = await this.GetGroupChatMessages(TorrerioData.AgentId, groupId.Value);
                    this.Chat = updatedChat;
                }

                if (this.Chat != null)
                {
                    this.GroupName = this.Chat.Name;
                    this.GroupImage = this.Chat.ProfileImage;
                    // chatgroupId has to be set here because LoadMoreGroupMessages,
                    // UpdateUnreadGroupChatMessageCount and the ClearNotification message read it
                    // instead of Chat.Id.
                    chatgroupId = this.Chat.Id;
                    this.GroupChatMessages = this.Chat.GroupChatMessages;
                    this.IsGroupAdmin = this.Chat.IsAdmin;
                    this.GenerateGroupMembers(this.Chat.GroupChatMembers);
                }

                // GenerateMessages runs even when Chat is null. The unread update and seen
                // notification that follow do nothing when GroupChatMessages is null or empty.
                this.GenerateMessages();
                this.UpdateUnreadGroupChatMessageCount();
                this.UpdateSeenNotification();
            });
        }

        /// <summary>
        /// Execute Condition for SendButton.
        /// </summary>
        /// <returns>Returns Func object reference.</returns>
        private Func<object, bool> CanExecuteSendButton()
        {
            // A delegate is returned rather than a value, so the command re-evaluates
            // IsSendButtonEnabled each time ChangeCanExecute is raised. The command parameter is
            // ignored.
            return obj =>
            {
                return this.IsSendButtonEnabled;
            };
        }

        /// <summary>
        /// Gets the agent with given Id and add to GroupMembers property.
        /// </summary>
        /// <param name="agentId">The agent ID.</param>
        private async void GetAgent(Guid agentId)
        {
            try
            {
                // The profile is fetched only when GroupMembers is null or lacks this id, so
                // repeated NewGroup events for the same user add no duplicate.
                if (this.GroupMembers == null || !this.GroupMembers.Any(s => s.Id == agentId))
                {
                    // The client is resolved from the DI container on each call, as in every
                    // server call in this class. ConfigureAwait(true) resumes on the captured
                    // context, so GroupMembers is changed on that thread.
                    var result = await ((CaptinClientXamarinForms)DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms))).GetAgentProfileDetails(agentId, TorrerioData.AuthToken, this.cancelToken.Token).ConfigureAwait(true);
                    if (result != null)
                    {
                        if (result.Success && result.Data != null)
                        {
                            if (this.GroupMembers == null)
                            {
                                this.GroupMembers = new ObservableCollection<Agent>();
                            }

                            this.GroupMembers.Add(result.Data);
                            this.GenerateGroupMembers(this.GroupMembers);
                        }
                        else if (!result.Success && !this.cancelToken.IsCancellationRequested)
                        {
                            // Server failures are shown only when cancellation has not been
                            // requested. Thrown exceptions are always shown by the catch below.
                            await ShowPopup("Alert", result.Message, "Ok");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Gets the group chat messages from server with passed sender and group ID.
        /// </summary>
        /// <param name="senderId">The sender Id.</param>
        /// <param name="groupId">The group Id.</param>
        /// <returns>Returns the group chat messages and its updated model.</returns>
        public async Task<Chat> GetGroupChatMessages(Guid senderId, Guid groupId)
        {
            ChatGroup existingGroup = null;
            try
            {
                // One page of the agent's chat groups is fetched with the shared skip and take,
                // and the group whose Id equals groupId is mapped into a Chat. The call returns
                // null after showing a popup when the request fails or throws.
                this.IsBusy = true;
                var result = await ((CaptinClientXamarinForms)DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms))).GetChatGroups(senderId, TorrerioData.AuthToken, this.cancelToken.Token, this.skip, this.take).ConfigureAwait(true);
                if (result != null && result.Success)
                {
                    // The requested group must be within the returned page. Otherwise
                    // existingGroup is null, the next member access throws, and the catch shows
                    // NullErrorMessage rather than ErrorMessage.
                    existingGroup = result.Data.Where(group => group.Id == groupId).FirstOrDefault();
                    var isLink = Uri.TryCreate(existingGroup.Messages?.OrderBy(s => s.TimeStamp).LastOrDefault()?.Content, UriKind.Absolute, out Uri uri)
                            && uri.Scheme == Uri.UriSchemeHttp;
                    this.IsBusy = false;
                    // Messages are ordered oldest first by TimeStamp. The summary Message is empty
                    // with no messages, "Photo" when the newest content parses as an absolute URI,
                    // and otherwise that content. UnReadMessageCount is taken from the first
                    // unread entry, or "0" when there is none. IsAdmin is true only when OwnerId
                    // equals the current agent.
                    return new Chat
                    {
                        Id = existingGroup.Id,
                        Name = existingGroup.GroupName,
                        ProfileImage = existingGroup.GroupImage != null ? existingGroup.GroupImage + KeyVaultManager.GetFileAccessSignature(existingGroup.GroupImage) : existingGroup.GroupImage,
                        Message = !existingGroup.Messages.Any() ? string.Empty : uri != null ? "Photo" : existingGroup.Messages.OrderBy(s => s.TimeStamp).LastOrDefault()?.Content,
                        UnReadMessageCount = existingGroup.UnreadGroupChatMessages.Any() ? existingGroup.UnreadGroupChatMessages[0].UnreadGroupMessageCount.ToString() : "0",
                        LastReadDateTime = !existingGroup.Messages.Any() ? (DateTime?)null : existingGroup.Messages.OrderBy(s => s.TimeStamp).LastOrDefault()?.TimeStamp,
                        GroupChatMembers = existingGroup.Members,
                        GroupChatMessages = new ObservableCollection<GroupChatMessage>(existingGroup.Messages.OrderBy(s => s.TimeStamp).ToList()),
                        IsAdmin = existingGroup.OwnerId == TorrerioData.AgentId ? true : false,
                        CreatedUTC = existingGroup.CreatedUTC,
                        GroupOwnerName = existingGroup.Owner?.FirstName + " " + existingGroup.Owner?.LastName,
                        GroupOwnerId = existingGroup.OwnerId
                    };
                }
                else
                {
                    this.IsBusy = false;
                    if (!this.cancelToken.IsCancellationRequested)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                }

                return null;
            }
            catch (Exception)
            {
                this.IsBusy = false;
                // Whether existingGroup was found tells apart a failure before a match from a
                // failure while mapping the matched group.
                await ShowPopup("Alert", existingGroup == null ? NullErrorMessage : ErrorMessage, "Ok");
                return null;
            }
        }

        /// <summary>
        /// To navigate to previous view.
        /// </summary>
        /// <param name="obj">the parameter passed by view.</param>
        private async void PopupView(object obj)
        {
            // While IsBusy is set, for example during an image upload, the user must confirm
            // before the page is popped, and declining keeps the page open. When not busy, the
            // page is popped at once.
            if (this.IsBusy)
            {
                var result = await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.ImageUploadingAndConfirmationForExitMessage, AppResource.AcceptButtonText, AppResource.CancelButtonText);
                if (result)
                {
                    await this.Navigation.PopAsync();
                }
            }
            else
            {
                await this.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Generate the group members for chat.
        /// </summary>
        /// <param name="members">The group member for the group chat.</param>
        public void GenerateGroupMembers(ObservableCollection<Agent> members)
        {
            // GroupMembers is bound to the given collection instance itself, such as
            // chat.GroupChatMembers, so later edits to that collection show here. A null argument
            // would throw at Count.
            this.GroupMembers = members;
            this.MembersCount = this.GroupMembers.Count;
            this.UpdateMemberNames(this.GroupMembers);
        }

        /// <summary>
        /// Update the member names property with group member names.
        /// </summary>
        /// <param name="groupMembers">The list of group members.</param>
        public void UpdateMemberNames(ObservableCollection<Agent> groupMembers)
        {
            // Names are joined from GroupMembers with ", " between them. With members A, B and C,
            // the index after each name is 1, 2 and 3 against a Count of 3, so separators follow
            // only the first two: "A, B, C". An empty list leaves an empty string, and each +=
            // raises a MemberNames change.
            this.MemberNames = string.Empty;
            var index = 0;
            foreach (var item in this.GroupMembers)
            {
                index = index + 1;
                this.MemberNames += item.Name;
                if (index < this.GroupMembers.Count)
                {
                    this.MemberNames += ", ";
                }
            }
        }

        /// <summary>
        /// Generate the messages with group chat messages.
        /// </summary>
        public void GenerateMessages()
        {
            // One bubble is appended per stored message in stored order, and Messages is not
            // cleared first. Own messages use CurrentUser. Other messages use the Sender's first
            // and last name and avatar when Sender is set, otherwise SenderName and
            // SenderProfileImage when SenderName is non-empty. A message with neither gets no
            // bubble.
            this.IsBusy = true;
            if (this.GroupChatMessages != null && this.GroupChatMessages.Any())
            {
                foreach (var item in this.GroupChatMessages)
                {
                    var isLink = Uri.TryCreate(item.Content, UriKind.Absolute, out Uri uri)
                            && uri.Scheme == Uri.UriSchemeHttp;
                    // The stored UTC timestamp is converted to local time, so history bubbles show
                    // their original send time in the device's zone.
                    var time = TimeConversion.UTCtimetoLocal(item.TimeStamp);

                    if (item.SenderId == TorrerioData.AgentId)
                    {
                        // Content that parses as an absolute URI is shown as an image, and
                        // anything else is shown as text.
                        if (uri != null)
                        {
                            // item.Content itself is rewritten, so the stored message keeps the
                            // signed URL. A later pass sees "?sv=" and does not append the
                            // signature again.
                            item.Content = !item.Content.Contains("?sv=") ? item.Content + KeyVaultManager.GetFileAccessSignature(item.Content) : item.Content;
                            this.Messages.Add(new ImageMessage
                            {
                                Author = this.CurrentUser,
                                Source = item.Content,
                                DateTime = time.Value
                            });
                        }
                        else
                        {
                            this.Messages.Add(new TextMessage
                            {
                                Author = this.CurrentUser,
                                Text = item.Content,
                                DateTime = time.Value
                            });
                        }
                    }
                    else if (item.Sender != null)
                    {
                        if (uri != null)
                        {
                            item.Content = !item.Content.Contains("?sv=") ? item.Content + KeyVaultManager.GetFileAccessSignature(item.Content) : item.Content;
                            this.Messages.Add(new ImageMessage
                            {
                                Author = new Author
                                {
                                    Name = item.Sender?.FirstName + " " + item.Sender?.LastName,
                                    Avatar = item.Sender?.ProfileImageUri
                                },
                                Source = item.Content,
                                DateTime = time.Value
                            });
                        }
                        else
                        {
                            this.Messages.Add(new TextMessage
                            {
                                Author = new Author
                                {
                                    Name = item.Sender?.FirstName + " " + item.Sender?.LastName,
                                    Avatar = item.Sender?.ProfileImageUri
                                },
                                Text = item.Content,
                                DateTime = time.Value
                            });
                        }
                    }
                    else if (!string.IsNullOrEmpty(item.SenderName))
                    {
                        if (uri != null)
                        {
                            item.Content = !item.Content.Contains("?sv=") ? item.Content + KeyVaultManager.GetFileAccessSignature(item.Content) : item.Content;
                            this.Messages.Add(new ImageMessage
                            {
                                Author = new Author
                                {
                                    Name = item.SenderName,
                                    Avatar = item.SenderProfileImage
                                },
                                Source = item.Content,
                                DateTime = time.Value
                            });
                        }
                        else
                        {
                            this.Messages.Add(new TextMessage
                            {
                                Author = new Author
                                {
                                    Name = item.SenderName,
                                    Avatar = item.SenderProfileImage
                                },
                                Text = item.Content,
                                DateTime = time.Value
                            });
                        }
                    }
                }

                // skip advances by the number of stored messages, counting any left without a
                // bubble. For example, after 15 loaded messages the next LoadMoreGroupMessages
                // request starts at offset 15.
                this.skip += this.GroupChatMessages.Count;
            }

            this.IsBusy = false;
            // ClearNotification carries the notification type name and this group's id as strings.
            // It is sent even when there were no messages.
            MessagingCenter.Send<object, string[]>(this, "ClearNotification", new string[] { NotificationType.GroupChatMessage.ToString(), this.chatgroupId.ToString() });
        }

        /// <summary>
        /// To get older chat messages and add them into views.
        /// </summary>
        /// <returns>Task object reference.</returns>
        public async Task LoadMoreGroupMessages()
        {
            try
            {
                // IsLoadMoreGroupMessages brackets the request so the view can show progress, and
                // every exit path below clears it again. The page is requested at the current skip
                // and take for chatgroupId and the current agent.
                this.IsLoadMoreGroupMessages = true;
                var result = await ((CaptinClientXamarinForms)DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms))).GetChatGroupByGroupandUserId(this.chatgroupId, TorrerioData.AgentId, TorrerioData.AuthToken, this.cancelToken.Token, this.skip, this.take);
                if (result.Success && result.Data != null)
                {
                    // Each message is inserted at index 0 while walking newest first, so the page
                    // ends up oldest first above the existing bubbles. For example, with times t1
                    // < t2 < t3, inserting t3, then t2, then t1 at index 0 gives t1, t2, t3 at the
                    // top.
                    foreach (var item in result.Data.Messages.OrderByDescending(x => x.TimeStamp))
                    {
                        var isLink = Uri.TryCreate(item.Content, UriKind.Absolute, out Uri uri)
                            && uri.Scheme == Uri.UriSchemeHttp;
                        var time = TimeConversion.UTCtimetoLocal(item.TimeStamp);

                        // Authors are chosen by the same three rules as in GenerateMessages, and a
                        // message with neither Sender nor SenderName is skipped.
                        if (item.SenderId == TorrerioData.AgentId)
                        {
                            if (uri != null)
                            {
                                // Only content without "?sv=" gets a signature, and the fetched
                                // model is rewritten in place as in GenerateMessages.
                                item.Content = !item.Content.Contains("?sv=") ? item.Content + KeyVaultManager.GetFileAccessSignature(item.Content) : item.Content;
                                this.Messages.Insert(0, new ImageMessage
                                {
                                    Author = this.CurrentUser,
                                    Source = item.Content,
                                    DateTime = time.Value
                                });
                            }
                            else
                            {
                                this.Messages.Insert(0, new TextMessage
                                {
                                    Author = this.CurrentUser,
                                    Text = item.Content,
                                    DateTime = time.Value
                                });
                            }
                        }
                        else if (item.Sender != null)
                        {
                            if (uri != null)
                            {
                                item.Content = !item.Content.Contains("?sv=") ? item.Content + KeyVaultManager.GetFileAccessSignature(item.Content) : item.Content;
                                this.Messages.Insert(0, new ImageMessage
                                {
                                    Author = new Author
                                    {
                                        Name = item.Sender?.FirstName + " " + item.Sender?.LastName,
                                        Avatar = item.Sender?.ProfileImageUri
                                    },
                                    Source = item.Content,
                                    DateTime = time.Value
                                });
                            }
                            else
                            {
                                this.Messages.Insert(0, new TextMessage
                                {
                                    Author = new Author
                                    {
                                        Name = item.Sender?.FirstName + " " + item.Sender?.LastName,
                                        Avatar = item.Sender?.ProfileImageUri
                                    },
                                    Text = item.Content,
                                    DateTime = time.Value
                                });
                            }
                        }
                        else if (!string.IsNullOrEmpty(item.SenderName))
                        {
                            if (uri != null)
                            {
                                item.Content = !item.Content.Contains("?sv=") ? item.Content + KeyVaultManager.GetFileAccessSignature(item.Content) : item.Content;
                                this.Messages.Insert(0, new ImageMessage
                                {
                                    Source = item.Content,
                                    Author = new Author
                                    {
                                        Name = item.SenderName,
                                        Avatar = item.SenderProfileImage
                                    },
                                    DateTime = time.Value
                                });
                            }
                            else
                            {
                                this.Messages.Insert(0, new TextMessage
                                {
                                    Author = new Author
                                    {
                                        Name = item.SenderName,
                                        Avatar = item.SenderProfileImage
                                    },
                                    Text = item.Content,
                                    DateTime = time.Value
                                });
                            }
                        }
                    }

                    // skip advances by LoadItemCount rather than by the number of messages
                    // returned. For example, with a LoadItemCount of 20 and skip at 15, the next
                    // request starts at 35 even if only 5 came back.
                    this.skip += TorrerioData.LoadItemCount;

                    if (result.Data == null || !result.Data.Messages.Any())
                    {
                        // An empty page sets LoadMoreBehavior to None, so the list stops offering
                        // to load more.
                        this.LoadMoreBehavior = LoadMoreOption.None;
                    }

                    this.IsLoadMoreGroupMessages = false;
                }
                else if (!result.Success)
                {
                    // The loading flag is cleared before the popup so the indicator stops while
                    // the user reads the message.
                    this.IsLoadMoreGroupMessages = false;
                    if (!this.cancelToken.IsCancellationRequested)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                this.IsLoadMoreGroupMessages = false;
                await ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Update the recived messages in view.
        /// </summary>
        /// <param name="senderName">The sender name.</param>
        /// <param name="profileImageUri">The profile image url.</param>
        private void UpdateRecievedMessages(string senderName, string profileImageUri)
        {
            // Only the last element of GroupChatMessages is rendered, so this must run right after
            // the new message is appended. The bubble time is DateTime.Now, not the message's
            // TimeStamp.
            this.IsBusy = true;
            if (this.GroupChatMessages != null && this.GroupChatMessages.Any())
            {
                var lastMessages = this.GroupChatMessages.LastOrDefault();
                var isLink = Uri.TryCreate(lastMessages.Content, UriKind.Absolute, out Uri uri)
                            && uri.Scheme == Uri.UriSchemeHttp;

                if (uri != null)
                {
                    // As elsewhere, the signature is appended only when "?sv=" is absent, and the
                    // stored message keeps the signed URL.
                    lastMessages.Content = !lastMessages.Content.Contains("?sv=") ? lastMessages.Content + KeyVaultManager.GetFileAccessSignature(lastMessages.Content) : lastMessages.Content;
                    this.Messages.Add(new ImageMessage
                    {
                        Author = new Author
                        {
                            Name = senderName,
                            Avatar = profileImageUri
                        },
                        Source = lastMessages.Content,
                        DateTime = DateTime.Now
                    });
                }
                else
                {
                    this.Messages.Add(new TextMessage
                    {
                        Author = new Author
                        {
                            Name = senderName,
                            Avatar = profileImageUri
                        },
                        Text = lastMessages.Content,
                        DateTime = DateTime.Now
                    });
                }
            }

            this.IsBusy = false;
        }

        /// <summary>
        /// Update the unread message count with server.
        /// </summary>
        public async void UpdateUnreadGroupChatMessageCount()
        {
            try
            {
                // This method is async void, so callers cannot await it or see its failures.
                // Errors are shown as popups here, and nothing is sent when there are no messages.
                if (this.GroupChatMessages != null && this.GroupChatMessages.Any())
                {
                    // The group is identified by chatgroupId, which stays Guid.Empty until
                    // GetandGenerateMessages has set it.
                    var result = await ((CaptinClientXamarinForms)DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms))).UpdateUnreadGroupMessageCountAsync(TorrerioData.AgentId, this.chatgroupId, TorrerioData.AuthToken, this.cancelToken.Token).ConfigureAwait(true);
                    if (!result.Success && !this.cancelToken.IsCancellationRequested)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Update the notification seen in server.
        /// </summary>
        public async void UpdateSeenNotification()
        {
            try
            {
                if (this.GroupChatMessages != null && this.GroupChatMessages.Any())
                {
                    // The seen flag is set for the current agent, this chat's Chat.Id and the
                    // GroupChatMessage notification type. A null Chat throws here, and the catch
                    // then shows NullErrorMessage.
                    var notification = new Notification();
                    notification.AgentId = TorrerioData.AgentId;
                    notification.ChatGroupId = this.Chat.Id;
                    notification.NotificationType = NotificationType.GroupChatMessage;

                    var result = await ((CaptinClientXamarinForms)DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms))).UpdateSeenNotifcationForCurrentUser(notification, TorrerioData.AuthToken, this.cancelToken.Token).ConfigureAwait(true);

                    if (!result.Success && !this.cancelToken.IsCancellationRequested)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                }
            }
            catch (Exception)
            {
                await ShowPopup("Alert", this.Chat == null ? NullErrorMessage : ErrorMessage, "OK");
            }
        }

        /// <summary>
        /// Send new member request to the server wit given users list.
        /// </summary>
        /// <param name="selectedMembers">The selected users list.</param>
        private async Task AddMembersToChatGroup(ObservableCollection<object> selectedMembers)
        {
            try
            {
                this.IsBusy = true;
                // The request names the group by GroupName and the inviting user by AgentId, and
                // it lists only the selected ids.
                var request = new InviteToGroupChatArgs
                {
                    UserId = TorrerioData.AgentId,
                    GroupName = this.GroupName,
                    Members = new List<Guid>()
                };

                foreach (var item in selectedMembers)
                {
                    // Every selected item must be an Agent. Any other item makes the cast yield
                    // null, the Id access throws, and the catch shows the exception message.
                    request.Members.Add((item as Agent).Id);
                }

                var result = await ((CaptinClientXamarinForms)DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms))).AddNewMembersToChatGroup(request, TorrerioData.AuthToken, this.cancelToken.Token).ConfigureAwait(true);

                if (result != null && result.Success && result.Data != null)
                {
                    if (this.GroupMembers == null)
                    {
                        this.GroupMembers = new ObservableCollection<Agent>();
                    }

                    // After server success, only agents whose Id is not already present are added,
                    // so reselecting an existing member changes nothing.
                    foreach (var item in selectedMembers)
                    {
                        var member = item as Agent;
                        if (member != null && !this.GroupMembers.Any(s => s.Id == member.Id))
                        {
                            this.GroupMembers.Add(member);
                        }
                    }

                    this.UpdateMemberNames(this.GroupMembers);
                    this.MembersCount = this.GroupMembers.Count;
                    // AddOrUpdateGroupMembers publishes the merged GroupMembers collection so
                    // other views can refresh their member lists.
                    MessagingCenter.Send<object, ObservableCollection<Agent>>(this, "AddOrUpdateGroupMembers", this.GroupMembers);
                    this.IsBusy = false;
                }
                else if (result.Success && result.Data == null)
                {
                    this.IsBusy = false;
                    await ShowPopup("Alert", AppResource.TrytoAddMemberAgainMessage, "OK");
                }
                else
                {
                    this.IsBusy = false;
                    if (!this.cancelToken.IsCancellationRequested)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                this.IsBusy = false;
                await ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// To Navigate AddMember view.
        /// </summary>
        /// <param name="obj">The object parameter.</param>
        private async void AddMember(object obj)
        {
            // The add page is told it was opened from GroupChat. Selections published on
            // "GroupMembers" by AddGroupParticipantViewModel are handled by the constructor's
            // subscription.
            await Navigation.PushAsync(new AddGroupParticipantPage(PageName.GroupChat.ToString()));
        }

        /// <summary>
        /// Method used for sending text message.
        /// </summary>
        /// <param name="textMessage">textMessage passed as a parameter.</param>
        private async void SendButtonClicked(object textMessage)
        {
            // canSendMessage stops a second send from starting while one is in flight. A tap or
            // image that arrives meanwhile is dropped, not queued. The finally block reopens
            // sending and also canAddAttachments, which PickImage closed before handing its upload
            // to this method.
            if (canSendMessage)
            {
                canSendMessage = false;
                try
                {
                    await this.SendMessage(textMessage);
                }
                catch (Exception ex)
                {
                    await ShowPopup("Alert", ex.Message, "Ok");
                }
                finally
                {
                    canSendMessage = true;
                    canAddAttachments = true;
                }
            }
        }

        /// <summary>
        /// To send message.
        /// </summary>
        /// <param name="textMessage">textMessage passed as a parameter.</param>
        /// <returns>Task object reference.</returns>
        private async Task SendMessage(object textMessage)
        {
            this.IsBusy = true;
            // Typed text is recognised by being equal to ChatMessage. Any other value, such as a
            // file path or an uploaded URL, is treated as an image.
            bool isTypedText = textMessage.Equals(this.ChatMessage);
            // Outside UWP a non-text value is a local file path that is uploaded first, and the
            // returned location replaces it. A null upload response aborts the send with a popup.
            // On UWP, PickImage has already uploaded the file, so the value is sent as is.
            if (!isTypedText && Device.RuntimePlatform != DevicePlatform.UWP.ToString())
            {
                var azureHelper = new AzureOperationHelper()
                {
                    srcPath = textMessage as string
                };
                string uploadResponse = await BaseViewModel.UploadFileInAzure(azureHelper, false);

                if (uploadResponse == null)
                {
                    this.IsBusy = false;
                    await ShowPopup("Alert", AppResource.AzureImageUploadErrorMessage, "Ok");
                    return;
                }
                textMessage = uploadResponse;
            }

            // Typed text is shown at once, trimmed, before the server replies. Images are shown
            // only after the server confirms.
            if (!string.IsNullOrWhiteSpace(this.ChatMessage) && textMessage.Equals(this.ChatMessage))
            {
                this.Messages.Add(new TextMessage
                {
                    Author = this.CurrentUser,
                    Text = this.ChatMessage.Trim(),
                    DateTime = DateTime.Now
                });
            }

            var args = new GroupChatMessageArgs
            {
                MessageContent = !string.IsNullOrWhiteSpace(this.ChatMessage) && textMessage.Equals(this.ChatMessage) ? this.ChatMessage.Trim() : textMessage as string,
                UserId = TorrerioData.AgentId,
                GroupName = this.GroupName,
                IncidentId = TorrerioData.IncidentId
            };
            // Clearing ChatMessage before the server call also disables the send button through
            // the setter, so the same text can't be sent twice.
            if (isTypedText)
            {
                this.ChatMessage = string.Empty;
            }
            var result = await ((CaptinClientXamarinForms)DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms))).SendGroupChatMessageAsync(args, TorrerioData.AuthToken, this.cancelToken.Token).ConfigureAwait(true);
            if (result != null && result.Success)
            {
                // Content from the server that parses as an absolute URI gets a signature
                // appended, with no "?sv=" check here, and is shown as an image. Text was already
                // shown above, so it is not added again.
                var isLink = Uri.TryCreate(result.Data.Content, UriKind.Absolute, out Uri uri)
                            && uri.Scheme == Uri.UriSchemeHttp;
                if (uri != null)
                {
                    result.Data.Content = result.Data.Content + KeyVaultManager.GetFileAccessSignature(result.Data.Content);
                    this.Messages.Add(new ImageMessage
                    {
                        Author = this.CurrentUser,
                        Source = result.Data.Content,
                        DateTime = DateTime.Now
                    });
                }

                // The server's copy of the message is appended to GroupChatMessages, and listeners
                // are told about the recent message.
                this.GroupChatMessages.Add(result.Data);
                MessagingCenter.Send<GroupChatViewModel, ObservableCollection<GroupChatMessage>>(this, "UpdateRecentGroupChatMessage", this.GroupChatMessages);
                if (isTypedText)
                {
                    this.ChatMessage = string.Empty;
                }
                this.IsBusy = false;
            }
            else if (!result.Success)
            {
                // On failure, text that was already shown stays in Messages even though the server
                // did not accept it.
                this.IsBusy = false;
                if (!this.cancelToken.IsCancellationRequested)
                {
                    await ShowPopup("Alert", result.Message, "Ok");
                }
            }
        }

        /// <summary>
        /// To navigate to edit group page.
        /// </summary>
        /// <param name="obj">The parameter send by view.</param>
        private async void ShowGroupMembers(object obj)
        {
            // The edit page gets the current Chat and the window mode. In a multiple-window host
            // the page is not pushed; it is published with the chat id string so the host can
            // place it.
            var page = new EditGroupPage(this.chat, this.IsOpenMultipleWindow);
            if (!IsOpenMultipleWindow)
            {
                await Navigation.PushAsync(page);
            }
            else
            {
                MessagingCenter.Send<object, object[]>(this, "OpenEditGroupPageInMultipleWindow", new object[] { this.Chat.Id.ToString(), page });
            }
        }

        /// <summary>
        /// To add/update attachments.
        /// </summary>
        /// <param name="obj">The parameter send by view.</param>
        private async void AddAttachment(object obj)
        {
            // Outside UWP the photo picker page is requested, and chosen photos come back through
            // the "GroupChatSelectedPhotos" subscription. On UWP a file picker limited to .jpg and
            // .png is used, and canAddAttachments blocks a second picker until the current one
            // finishes.
            if (Device.RuntimePlatform != DevicePlatform.UWP.ToString())
            {
                MessagingCenter.Send<object, bool>(this, "OpenPhotoPickerPage", false);
            }
            else if (Device.RuntimePlatform == DevicePlatform.UWP.ToString() && this.canAddAttachments)
            {
                this.canAddAttachments = false;
                string[] fileTypes = null;
                fileTypes = new string[] { ".jpg", ".png" };
                await PickImage(fileTypes);
            }
        }

        /// <summary>
        /// The chosen file's path and bytes are uploaded first. The resulting location then goes
        /// through SendButtonClicked, and SendMessage sends it without a second upload because the
        /// platform is UWP. A cancelled pick or a failed upload reopens canAddAttachments, since
        /// SendButtonClicked's finally block will not run.
        /// </summary>
        private async Task PickImage(string[] fileTypes)
        {
            var file = await CrossFilePicker.Current.PickFile(fileTypes);
            if (file != null)
            {
                this.IsBusy = true;
                var filePath = file.FilePath;
                var bytes = file.DataArray;
                var azureHelper = new AzureOperationHelper
                {
                    srcPath = filePath,
                    data = bytes
                };
                string uploadResponse = await BaseViewModel.UploadFileInAzure(azureHelper, false);

                if (uploadResponse == null)
                {
                    this.IsBusy = false;
                    this.canAddAttachments = true;
                    await ShowPopup("Alert", AppResource.AzureImageUploadErrorMessage, "Ok");
                    return;
                }
                // SendButtonClicked is async void and not awaited, so IsBusy is cleared here while
                // the send may still be running; SendMessage sets and clears IsBusy itself.
                this.SendButtonClicked(uploadResponse);
                this.IsBusy = false;
            }
            else
            {
                this.canAddAttachments = true;
            }
        }

        /// <summary>
        /// To open camera for clicking Image.
        /// </summary>
        /// <param name="obj">The parameter send by view.</param>
        private async void OpenCamera(object obj)
        {
            var isPermitted = false;

            // Android checks the read-images-and-video permission through DependencyService and
            // asks for it only when it is not already granted.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                var readImagesVideoPermission = DependencyService.Get<IReadImagesVideoPermission>();

                var status = await readImagesVideoPermission.CheckStatusAsync();

                if (status != PermissionStatus.Granted)
                {
                    status = await readImagesVideoPermission.RequestAsync();
                }

                isPermitted = (status == PermissionStatus.Granted);
            }
            else
            {
                // Other platforms need both storage and camera permission. Storage is requested
                // first, and sending stays blocked unless both are granted.
                var storageStatus = await BaseViewModel.RequestandCheckPermission(Permission.Storage, false);
                isPermitted = (await BaseViewModel.RequestandCheckPermission(Permission.Camera, false) == Plugin.Permissions.Abstractions.PermissionStatus.Granted 
                       && storageStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted);
            }

            if (isPermitted)
            {
                // Android phones publish this view model on "OpenCameraPage", and a captured image
                // can be sent back through AddCapturedImageToChat. iOS and tablets use CrossMedia
                // directly. A platform and idiom that match neither branch do nothing.
                if (Device.RuntimePlatform == "Android" && Device.Idiom == TargetIdiom.Phone)
                {
                    MessagingCenter.Send<object, object>(this, "OpenCameraPage", this);
                }
                else if (Device.RuntimePlatform == "iOS" || Device.Idiom == TargetIdiom.Tablet)
                {
                    var options = new StoreCameraMediaOptions();
                    if (Device.RuntimePlatform == "iOS")
                    {
                        options.CompressionQuality = 1200;
                        options.SaveToAlbum = false;
                    }
                    // PhotoSize.Medium applies on both iOS and tablets, while the iOS-only options
                    // above are set just for iOS.
                    options.PhotoSize = PhotoSize.Medium;

                    // A null file means no photo was taken, and nothing is sent.
                    var file = await CrossMedia.Current.TakePhotoAsync(options);
                    if (file != null)
                    {
                        this.SendButtonClicked(file.Path);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the captured image in camera to the chat.
        /// </summary>
        /// <param name="imageFilePath">The captured image file path.</param>
        public void AddCapturedImageToChat(string imageFilePath)
        {
            // An empty or null path is ignored. Any other path goes through SendButtonClicked,
            // which uploads it outside UWP before sending.
            if (!string.IsNullOrEmpty(imageFilePath))
            {
                this.SendButtonClicked(imageFilePath);
            }
        }
    }
}
