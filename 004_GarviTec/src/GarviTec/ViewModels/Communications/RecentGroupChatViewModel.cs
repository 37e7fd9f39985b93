/*
 * Keeps the list of the signed-in agent's group chats for the recent group chat screen and keeps
 * it current. The constructor starts the first load from the client service on the main thread,
 * sets up the tap and add commands, and subscribes to MessagingCenter messages. Those messages
 * come from other view models, from pages and from the real-time client, and they edit, reorder,
 * add or remove chats. selectedIndex records which chat was opened by a tap, so that messages from
 * the open chat page can be written back to that entry; handlers that move a chat to the front
 * recompute it so it keeps pointing at the same Chat. When the agent is removed from a group, or a
 * group is deleted, the code pops back to the ChatTabbedPage before dropping the chat, and
 * EmptyMessageIsVisible follows the list becoming empty or gaining an item.
 */
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Helper;
using GarviTec.Models;
using GarviTec.Views.Communications;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.GroupChat;
using ZaltaTo.Captin.Models.Resources;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels.Communications
{
    /// <summary>
    /// Preserve(AllMembers = true) stops the Xamarin linker from stripping members that are reached
    /// only through data binding.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class RecentGroupChatViewModel : BaseViewModel
    {
        #region Private Fields
        /// <summary>
        /// Position in GroupChats of the chat the user opened, or null when none is open.
        /// SelectedGroup sets it, "UpdateSelectedIndex" clears it, and handlers that reorder the
        /// list reset it with IndexOf on the same Chat instance.
        /// </summary>
        private int? selectedIndex;
        private ObservableCollection<Chat> groupChats;
        /// <summary>
        /// Paging values passed to both service calls; nothing in this class changes skip, so every
        /// request starts at the first item.
        /// </summary>
        private int skip = 0;
        private int take = TorrerioData.LoadItemCount;
        /// <summary>
        /// Created once in the constructor and never cancelled here; its token goes to each service
        /// call, and IsCancellationRequested suppresses the failure popup.
        /// </summary>
        private CancellationTokenSource cancelToken;
        private bool emptyMessageIsVisible;

        /// <summary>
        /// Used both to push pages and to inspect NavigationStack, which decides whether the list
        /// is on top or pages must be popped first.
        /// </summary>
        private INavigation Navigation;
        #endregion

        #region Constructor
        /// <summary>
        /// The subscriptions are made with this instance as subscriber and are never unsubscribed
        /// here, so they live as long as MessagingCenter keeps the instance.
        /// </summary>
        public RecentGroupChatViewModel(INavigation navigation)
        {
            // Property Initialization
            this.Navigation = navigation;
            // The collection must exist before GetGroups, because the load appends to it rather
            // than replacing it.
            this.GroupChats = new ObservableCollection<Chat>();
            this.cancelToken = new CancellationTokenSource();

            // GetGroups only queues the load on the main thread and returns, so the constructor
            // goes on to register the subscriptions without waiting for results.
            this.GetGroups();

            // Command Initialization
            this.ItemSelectedCommand = new DelegateCommand(this.SelectedGroup);
            this.AddNewGroupCommand = new DelegateCommand(this.AddNewGroup);

            // Sent by GroupChatViewModel with the open chat's full message collection. The handler
            // writes it to the chat at selectedIndex, refreshes the preview, and moves that chat
            // to the front.
            MessagingCenter.Subscribe<GroupChatViewModel, ObservableCollection<GroupChatMessage>>(this, "UpdateRecentGroupChatMessage", (sender, args) =>
            {
                if (selectedIndex != null)
                {
                    // ElementAt uses selectedIndex directly, so the index must still match the
                    // chat that was opened.
                    Chat recentChat = this.GroupChats.ElementAt((int)selectedIndex);

                    if (recentChat != null)
                    {
                        // Update also the chat messages
                        if (recentChat.GroupChatMessages.Count != args.Count)
                        {
                            // The collection is swapped only when the counts differ; with equal
                            // counts the existing collection is kept.
                            recentChat.GroupChatMessages = args;
                        }

                        // The time shown is the last message's timestamp converted from UTC to
                        // local time.
                        recentChat.LastReadDateTime = TimeConversion.UTCtimetoLocal(recentChat.GroupChatMessages?.LastOrDefault()?.TimeStamp);

                        // update chat message label
                        Uri uri = null;
                        // A null or non-absolute content makes TryCreate return false and leaves
                        // uri null. The branch below tests uri, not isMessageAnUri, so any content
                        // that parses as an absolute URI of any scheme is labelled "Photo".
                        var isMessageAnUri = Uri.TryCreate(recentChat.GroupChatMessages?.LastOrDefault()?.Content, UriKind.Absolute, out uri) && uri.Scheme == Uri.UriSchemeHttp;
                        if (uri == null)
                        {
                            recentChat.Message = recentChat.GroupChatMessages?.LastOrDefault()?.Content;
                        }
                        else
                        {
                            recentChat.Message = "Photo";
                        }

                        // Moves the chat to the front by removing it at its old position and
                        // inserting it at 0. The chat now sits at the front, so selectedIndex
                        // becomes 0.
                        this.GroupChats.RemoveAt((int)this.selectedIndex);
                        this.GroupChats.Insert(0, recentChat);

                        this.selectedIndex = 0;
                    }
                }
            });

            // Sent by AddNewGroupViewModel with the created chat. A chat whose Id is already
            // listed is ignored. Otherwise the chat goes to the front and becomes the selected
            // one, which is why selectedIndex is set to 0.
            MessagingCenter.Subscribe<AddNewGroupViewModel, Chat>(this, "AddNewGroup", (sender, args) =>
            {
                if (args != null && !this.GroupChats.Any(x => x.Id == args.Id))
                {
                    this.selectedIndex = 0;
                    GroupChats.Insert(0, args);
                    this.EmptyMessageIsVisible = false;
                }
            });

            // Accepts any sender type and writes the member collection to the selected chat, but
            // only when the member counts differ.
            MessagingCenter.Subscribe<object, ObservableCollection<Agent>>(this, "AddOrUpdateGroupMembers", (sender, agrs) =>
            {
                if (this.selectedIndex != null)
                {
                    if (this.GroupChats.ElementAt((int)this.selectedIndex) is Chat recentChat)
                    {
                        if (recentChat.GroupChatMembers.Count != agrs.Count)
                        {
                            recentChat.GroupChatMembers = agrs;
                        }
                    }
                }
            });

            // Sent by EditGroupViewModel. The Id check guards the Remove. The empty check runs
            // whether or not anything was removed, so the empty message also appears if the list
            // was already empty.
            MessagingCenter.Subscribe<EditGroupViewModel, Chat>(this, "RemoveGroup", (sender, args) =>
            {
                if (args != null && this.GroupChats.Any(x => x.Id == args.Id))
                {
                    this.GroupChats.Remove(args);
                }

                if (!GroupChats.Any())
                {
                    this.EmptyMessageIsVisible = true;
                }
            });

            // The bool payload is ignored; any such message clears the selection.
            MessagingCenter.Subscribe<GroupChatPage, bool>(this, "UpdateSelectedIndex", (sender, args) =>
            {
                this.selectedIndex = null;
            });

            // The string payload is ignored; the selected chat's unread counter is reset to "0".
            MessagingCenter.Subscribe<GroupChatPage, string>(this, "UpdateUnreadMessageCount", (sender, args) =>
            {
                if(this.selectedIndex != null)
                {
                    if (this.GroupChats.ElementAt((int)this.selectedIndex) is Chat recentChat)
                    {
                        recentChat.UnReadMessageCount = "0";
                    }
                }
            });

            // Real-time notice of a group being created. It acts only when the event's user is the
            // signed-in agent, and it runs on the main thread because it changes the bound
            // collection.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, CreateChatGroupArgs>(this, "NewGroup", (sender, args) =>
            {
                if (TorrerioData.AgentId == args.UserId)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The selected Chat is captured before the fetch, because
                        // GetSingleChatGroup may append a chat. Its index is then restored by
                        // IndexOf.
                        var selectedChat = this.selectedIndex != null ? this.GroupChats.ElementAtOrDefault((int)this.selectedIndex) : null;
                        await this.GetSingleChatGroup(args.Id, TorrerioData.AgentId);
                        if (selectedChat != null) this.selectedIndex = this.GroupChats.IndexOf(selectedChat);
                    });
                }
            });

            // Real-time removal of a member, matched to a chat by Id. If another member was
            // removed, they are dropped from the member list. If the agent was removed, an alert
            // is shown and the chat is removed.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, RemoveMemberFromChatGroupArgs>(this, "RemoveMemberFromGroup", (sender, args) =>
            {
                if(args != null)
                {
                    var recentChat = this.GroupChats.FirstOrDefault(s => s.Id == args.Id);
                    if (recentChat != null)
                    {
                        var grpmember = recentChat.GroupChatMembers.FirstOrDefault(s => s.Id == args.MemberId);
                        if(grpmember != null && grpmember.Id !=TorrerioData.AgentId)
                        {
                            recentChat.GroupChatMembers.Remove(grpmember);
                        }
                        else if (grpmember != null && grpmember.Id == TorrerioData.AgentId)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await BaseViewModel.ShowPopup("Alert", AppResource.YouRemovedFromThisGroup, "OK");
                                // With ChatTabbedPage on top the list is already visible, so the
                                // chat is removed directly. Otherwise the pages above
                                // ChatTabbedPage are popped first. If no ChatTabbedPage is on the
                                // stack, the chat stays listed.
                                if (this.Navigation.NavigationStack.LastOrDefault() is ChatTabbedPage)
                                {
                                    this.GroupChats.Remove(recentChat);
                                    if (!GroupChats.Any())
                                    {
                                        this.EmptyMessageIsVisible = true;
                                    }
                                }
                                else
                                {
                                    var chatTabbedPage = this.Navigation.NavigationStack.FirstOrDefault(s => s is ChatTabbedPage);
                                    if (chatTabbedPage != null) this.PopuPageandRemoveChatFromLists(chatTabbedPage, recentChat);
                                }
                            });
                        }
                    }
                }
            });

            // Real-time notice that a user left a group. The chat is matched by Name rather than
            // Id, so with duplicate names the first match is used. If the agent left, the code
            // pops back and removes the chat without showing a popup.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, LeaveGroupArgs>(this, "LeftFromGroup", (sender, args) =>
            {
                if (args != null)
                {
                    var recentChat = this.GroupChats.FirstOrDefault(s => s.Name.Equals(args.GroupName));
                    if (recentChat != null)
                    {
                        var grpmember = recentChat.GroupChatMembers.FirstOrDefault(s => s.Id == args.UserId);
                        if (grpmember != null && grpmember.Id != TorrerioData.AgentId)
                        {
                            recentChat.GroupChatMembers.Remove(grpmember);
                        }
                        else if (grpmember != null && grpmember.Id == TorrerioData.AgentId)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                var chatTabbedPage = this.Navigation.NavigationStack.FirstOrDefault(s => s is ChatTabbedPage);
                                if (chatTabbedPage != null) this.PopuPageandRemoveChatFromLists(chatTabbedPage, recentChat);
                            });
                        }
                    }
                }
            });

            // Real-time rename or image change for a group matched by Id.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UpdateChatGroupArgs>(this, "UpdateGroup", (sender, args) =>
            {
                if (args != null)
                {
                    var recentChat = this.GroupChats.FirstOrDefault(s => s.Id == args.Id);
                    if (recentChat != null)
                    {
                        recentChat.Name = args.GroupName;
                        // A null image stays null. A URL already containing "?sv=" is kept
                        // unchanged. Any other URL gets the result of
                        // KeyVaultManager.GetFileAccessSignature appended to it.
                        recentChat.ProfileImage = args.GroupImage == null ? args.GroupImage : args.GroupImage.Contains("?sv=") ? args.GroupImage : args.GroupImage + KeyVaultManager.GetFileAccessSignature(args.GroupImage);
                    }
                }
            });

            // Real-time incoming message. It updates the preview, the time and the unread count,
            // may append the message to the chat's history, and moves the chat to the front.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, GroupChatMessageArgs>(this, "RecieveGroupChatMessage", (sender, args) =>
            {
                if (args != null)
                {
                    string content = args.MessageContent;
                    string userName = args.Username;
                    string profileImage = args.ProfileImage;
                    var recentChat = this.GroupChats.FirstOrDefault(s => s.Id == args.Id);
                    if (recentChat != null)
                    {
                        // Uses the device's current local time, not the message's timestamp.
                        recentChat.LastReadDateTime = DateTime.Now;

                        int count = 0;
                        // The count is stored as a string. TryParse leaves count at 0 for text
                        // that is not a number, so "3" becomes "4" for a message from someone
                        // else, while the agent's own messages reset the count to "0".
                        int.TryParse(recentChat.UnReadMessageCount, out count);
                        recentChat.UnReadMessageCount = TorrerioData.AgentId == args.UserId ? "0" : (count + 1).ToString();

                        // update chat message label
                        Uri uri = null;
                        var isMessageAnUri = Uri.TryCreate(content, UriKind.Absolute, out uri) && uri.Scheme == Uri.UriSchemeHttp;

                        if (uri == null)
                        {
                            recentChat.Message = content;
                        }
                        else
                        {
                            recentChat.Message = "Photo";
                        }

                        // Update also the chat messages
                        if (!(this.Navigation.NavigationStack.LastOrDefault() is GroupChatPage) || this.Navigation.NavigationStack.LastOrDefault() is ChatTabbedPage || (this.selectedIndex != null && this.GroupChats.ElementAtOrDefault((int)this.selectedIndex) != recentChat))
                        {
                            recentChat.GroupChatMessages.Add(new GroupChatMessage { Content = content, TimeStamp = args.TimeStamp, SenderId = args.UserId, SenderName = userName, SenderProfileImage = profileImage });
                        }

                        // Keeps selectedIndex pointing at the same chat after the move. Example:
                        // the selected chat is at 2 and a message arrives for the chat at 4; once
                        // that chat moves to 0, the selected chat shifts to 3.
                        var selectedChat = this.selectedIndex != null ? this.GroupChats.ElementAtOrDefault((int)this.selectedIndex) : null;
                        this.GroupChats.Remove(recentChat);
                        GroupChats.Insert(0, recentChat);
                        if (selectedChat != null) this.selectedIndex = this.GroupChats.IndexOf(selectedChat);
                    }
                }
            });

            // Handled only when the signed-in agent is the new moderator, and the chat is found by
            // group name. The member is found by the moderator's Id, so GroupOwnerId equals the
            // agent's Id and IsAdmin ends up true.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, AssignModeratorToChatGroupArgs>(this, "ChangeAdmin", (sender, args) =>
            {
                if ((args != null) && (TorrerioData.AgentId == args.ModeratorId))
                {
                    var recentChat = this.GroupChats.FirstOrDefault(s => s.Name.Equals(args.GroupName));
                    if (recentChat != null)
                    {
                        var grpmember = recentChat.GroupChatMembers.FirstOrDefault(s => s.Id == args.ModeratorId);
                        if(grpmember != null)
                        {
                            recentChat.GroupOwnerName = grpmember.FirstName+" "+grpmember.LastName;
                            recentChat.GroupOwnerId = grpmember.Id;
                            recentChat.IsAdmin = (TorrerioData.AgentId == recentChat.GroupOwnerId) ? true : false;
                        }                        
                    }
                }
            });

            // The payload is the group Id as text. new Guid throws FormatException for text that
            // is not a GUID. The removal then follows the same popup and pop-back path as the
            // agent's removal from a group.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, string>(this, "DeleteGroup", (sender, args) =>
            {
                if (!string.IsNullOrEmpty(args))
                {
                    Guid grpId = new Guid(args);
                    var group = this.GroupChats.FirstOrDefault(s => s.Id == grpId);

                    if (group != null)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await BaseViewModel.ShowPopup("Alert", AppResource.GroupDeletedAlertMessage, "OK");
                            if (this.Navigation.NavigationStack.LastOrDefault() is ChatTabbedPage)
                            {
                                this.GroupChats.Remove(group);
                                if (!GroupChats.Any())
                                {
                                    this.EmptyMessageIsVisible = true;
                                }
                            }
                            else
                            {
                                var chatTabbedPage = this.Navigation.NavigationStack.FirstOrDefault(s => s is ChatTabbedPage);
                                if (chatTabbedPage != null) this.PopuPageandRemoveChatFromLists(chatTabbedPage, group);
                            }
                        });
                    }
                }
            });

            // Acts only when the event is addressed to this agent and the deleted user is someone
            // else. That user is removed from every chat that lists them.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserRefreshArgs>(this, "DeleteUser", (sender, args) =>
            {
                if (args != null && args.AgentId == TorrerioData.AgentId && args.DeleteUserId != TorrerioData.AgentId)
                {
                    foreach (var chat in GroupChats)
                    {
                        var member = chat.GroupChatMembers.FirstOrDefault(s => s.Id == args.DeleteUserId);
                        if (member != null)
                        {
                            chat.GroupChatMembers.Remove(member);

                            // The topmost GroupChatPage and EditGroupPage on the stack, if any,
                            // are refreshed with this chat's remaining members. This runs for each
                            // chat the user was removed from.
                            if (this.Navigation.NavigationStack.Any(s => s is GroupChatPage))
                            {
                                var page = this.Navigation.NavigationStack.LastOrDefault(s => s is GroupChatPage) as GroupChatPage;
                                if (page != null)
                                {
                                    var viewModel = page.BindingContext as GroupChatViewModel;
                                    if (viewModel != null)
                                    {
                                        viewModel.UpdateMemberNames(chat.GroupChatMembers);
                                    }
                                }
                            }

                            if (this.Navigation.NavigationStack.Any(s => s is EditGroupPage))
                            {
                                var page = this.Navigation.NavigationStack.LastOrDefault(s => s is EditGroupPage) as EditGroupPage;
                                if (page != null)
                                {
                                    var viewModel = page.BindingContext as EditGroupViewModel;
                                    if (viewModel != null)
                                    {
                                        viewModel.MemberCount = chat.GroupChatMembers.Count;
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Bound by the list view; SelectedGroup handles only Syncfusion ItemTappedEventArgs.
        /// </summary>
        public DelegateCommand ItemSelectedCommand { get; set; }

        public DelegateCommand AddNewGroupCommand { get; set; }

        /// <summary>
        /// The constructor assigns this once; later changes go through the collection's own
        /// notifications, not through this setter.
        /// </summary>
        public ObservableCollection<Chat> GroupChats
        {
            get { return groupChats; }
            set
            {
                groupChats = value;
                OnPropertyChanged("GroupChats");
            }
        }
        /// <summary>
        /// Bound to the empty-list label. It is set true when the list empties or the load returns
        /// nothing, and false when a group is added or fetched.
        /// </summary>
        public bool EmptyMessageIsVisible
        {
            get { return emptyMessageIsVisible; }
            set
            {
                emptyMessageIsVisible = value;
                OnPropertyChanged("EmptyMessageIsVisible");
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// async void, so callers go on before the pops finish. The loop runs count - index times
        /// and pops only while ChatTabbedPage is not on top. Example: with the stack [Home,
        /// ChatTabbed, GroupChat, EditGroup], index is 1 and count is 4; the three passes pop
        /// EditGroup, then GroupChat, and the third pass finds ChatTabbed on top and does nothing.
        /// </summary>
        private async void PopuPageandRemoveChatFromLists(Page chatTabbedPage, Chat recentChat)
        {
            int index = this.Navigation.NavigationStack.IndexOf(chatTabbedPage);
            int count = this.Navigation.NavigationStack.Count;

            for (int i = index; i < count; i++)
            {
                if (!(this.Navigation.NavigationStack.LastOrDefault() is ChatTabbedPage))
                {
                    await this.Navigation.PopAsync();
                }
            }

            // The chat is removed only after the pops, so the list changes once it is back on
            // screen.
            this.GroupChats.Remove(recentChat);
            if (!GroupChats.Any())
            {
                this.EmptyMessageIsVisible = true;
            }
        }

        /// <summary>
        /// Fire-and-forget wrapper: exceptions are handled inside GetChatGroups, which shows them
        /// as a popup.
        /// </summary>
        private void GetGroups()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetChatGroups();
            });
        }

        /// <summary>
        /// Fetches the agent's groups through the client resolved from Bootstrap.container and
        /// appends one Chat per group without clearing the list. Each path clears IsBusy on its
        /// own. An empty result shows the empty message. A failed result shows the server message
        /// unless the token was cancelled, and an exception shows its message.
        /// </summary>
        private async Task GetChatGroups()
        {
            try
            {
                this.IsBusy = true;

                var result = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetChatGroups(TorrerioData.AgentId, TorrerioData.AuthToken, this.cancelToken.Token, this.skip, this.take);
                if (result != null && result.Success)
                {
                    if (result.Data != null && result.Data.Any())
                    {
                        foreach (var group in result.Data)
                        {
                            Uri uri = null;
                            // The latest message by TimeStamp decides the preview and the time.
                            // With no messages the time is null and the preview is empty.
                            var isMessageAnUri = Uri.TryCreate(group.Messages?.OrderBy(s => s.TimeStamp)?.LastOrDefault()?.Content, UriKind.Absolute, out uri) && uri.Scheme == Uri.UriSchemeHttp;
                            var time = group.Messages.Any() && group.Messages?.OrderBy(s => s.TimeStamp)?.LastOrDefault()?.TimeStamp != null ? TimeConversion.UTCtimetoLocal(group.Messages?.OrderBy(s => s.TimeStamp)?.LastOrDefault()?.TimeStamp) : null;
                            // The image always gets the access signature appended here, without
                            // the "?sv=" check. The unread count comes from the first
                            // UnreadGroupChatMessages entry, or "0" when there is none. IsAdmin is
                            // true when the group's owner is the agent.
                            this.GroupChats.Add(new Chat()
                            {
                                // General properties
                                Id = group.Id,
                                Name = group.GroupName,
                                ProfileImage = group.GroupImage == null ? group.GroupImage : group.GroupImage + KeyVaultManager.GetFileAccessSignature(group.GroupImage),
                                Message = !group.Messages.Any() ? "" : uri != null ? "Photo" : group.Messages.OrderBy(s => s.TimeStamp)?.LastOrDefault()?.Content,

                                // Chat group properties
                                UnReadMessageCount = group.UnreadGroupChatMessages.Any() ? group.UnreadGroupChatMessages[0].UnreadGroupMessageCount.ToString() : "0",
                                LastReadDateTime = time,
                                GroupChatMembers = group.Members,
                                GroupChatMessages = group.Messages,
                                IsAdmin = group.OwnerId == TorrerioData.AgentId ? true : false,
                                CreatedUTC = group.CreatedUTC,
                                GroupOwnerName = group.Owner?.FirstName + " " + group.Owner?.LastName,
                                GroupOwnerId = group.OwnerId,
                            });
                        }
                        this.IsBusy = false;

                    }
                    else
                    {
                        this.IsBusy = false;
                        this.EmptyMessageIsVisible = true;
                    }
                }
                else
                {
                    this.IsBusy = false;
                    // After cancellation a failed result closes silently.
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
        /// Fetches one group for the given user. A group not yet listed is appended at the end, not
        /// the front; a listed one, matched by Id, is updated in place. A successful fetch hides
        /// the empty message.
        /// </summary>
        private async Task GetSingleChatGroup(Guid chatGroupId, Guid userId)
        {
            try
            {
                this.IsBusy = true;

                var result = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetChatGroupByGroupandUserId(chatGroupId, userId, TorrerioData.AuthToken, this.cancelToken.Token, this.skip, this.take);
                if (result != null && result.Success)
                {
                    var group = result.Data;

                    if (group != null)
                    {
                        if (group != null)
                        {
                            Uri uri = null;
                            // As in GetChatGroups, the preview becomes "Photo" whenever the latest
                            // message's content parses as an absolute URI.
                            var isMessageAnUri = Uri.TryCreate(group.Messages?.OrderBy(s => s.TimeStamp)?.LastOrDefault()?.Content, UriKind.Absolute, out uri) && uri.Scheme == Uri.UriSchemeHttp;
                            var recentChat = this.GroupChats.FirstOrDefault(s => s.Id == group.Id);
                            if (recentChat == null)
                            {
                                // The time is null when the group has no messages; otherwise it is
                                // the latest message's timestamp in local time.
                                DateTime? time = group.Messages.Any() ? TimeConversion.UTCtimetoLocal(group.Messages.OrderBy(s => s.TimeStamp).LastOrDefault()?.TimeStamp) : null;
                                this.GroupChats.Add(new Chat()
                                {
                                    // General properties
                                    Id = group.Id,
                                    Name = group.GroupName,
                                    ProfileImage = group.GroupImage == null ? group.GroupImage : group.GroupImage + KeyVaultManager.GetFileAccessSignature(group.GroupImage),
                                    Message = !group.Messages.Any() ? "" : uri != null ? "Photo" : group.Messages.OrderBy(s => s.TimeStamp)?.LastOrDefault()?.Content,

                                    // Chat group properties
                                    UnReadMessageCount = group.UnreadGroupChatMessages.Any() ? group.UnreadGroupChatMessages[0].UnreadGroupMessageCount.ToString() : "0",
                                    LastReadDateTime = time,
                                    GroupChatMembers = group.Members,
                                    GroupChatMessages = group.Messages,

                                    IsAdmin = group.OwnerId == TorrerioData.AgentId ? true : false,
                                    CreatedUTC = group.CreatedUTC,
                                    GroupOwnerName = group.Owner?.FirstName + " " + group.Owner?.LastName,
                                    GroupOwnerId = group.OwnerId,
                                });
                            }
                            else
                            {
                                // Every field is overwritten with the server's values, and the
                                // member and message collections are replaced, not merged.
                                DateTime? time = group.Messages.Any() ? TimeConversion.UTCtimetoLocal(group.Messages.OrderBy(s => s.TimeStamp).LastOrDefault()?.TimeStamp) : null;

                                recentChat.Name = group.GroupName;
                                recentChat.ProfileImage = group.GroupImage == null ? group.GroupImage : group.GroupImage + KeyVaultManager.GetFileAccessSignature(group.GroupImage);
                                recentChat.Message = !group.Messages.Any() ? "" : uri != null ? "Photo" : group.Messages.OrderBy(s => s.TimeStamp)?.LastOrDefault()?.Content;
                                recentChat.UnReadMessageCount = group.UnreadGroupChatMessages.Any() ? group.UnreadGroupChatMessages[0].UnreadGroupMessageCount.ToString() : "0";
                                recentChat.LastReadDateTime = time;
                                recentChat.GroupChatMembers = group.Members;
                                recentChat.GroupChatMessages = group.Messages;
                                recentChat.IsAdmin = group.OwnerId == TorrerioData.AgentId ? true : false;
                                recentChat.CreatedUTC = group.CreatedUTC;
                                recentChat.GroupOwnerName = group.Owner?.FirstName + " " + group.Owner?.LastName;
                                recentChat.GroupOwnerId = group.OwnerId;
                            }
                        }

                        this.IsBusy = false;
                        this.EmptyMessageIsVisible = false;
                    }
                    else
                    {
                        this.IsBusy = false;
                        this.EmptyMessageIsVisible = true;
                    }
                }
                else
                {
                    if (result.Success)
                    {
                        this.IsBusy = false;
                        this.EmptyMessageIsVisible = true;
                    }
                    else
                    {
                        this.IsBusy = false;
                        // After cancellation the failure closes without a popup.
                        if (!this.cancelToken.IsCancellationRequested)
                        {
                            await ShowPopup("Alert", result.Message, "Ok");
                        }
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
        /// Only a tapped Chat is handled. The index is stored before the page is pushed, because
        /// the handlers for the open chat's messages find their chat through it. The unread counter
        /// is cleared on opening.
        /// </summary>
        private async void SelectedGroup(object obj)
        {
            if (obj != null)
            {
                if (obj is Syncfusion.ListView.XForms.ItemTappedEventArgs args)
                {
                    if (args.ItemData is Chat recentChat)
                    {
                        this.selectedIndex = GroupChats.IndexOf(recentChat);
                        recentChat.UnReadMessageCount = "0";
                        await Navigation.PushAsync(new GroupChatPage(recentChat));
                    }
                }
            }
        }

        /// <summary>
        /// The command parameter is ignored; it always opens the page for choosing members of a new
        /// group.
        /// </summary>
        private async void AddNewGroup(object obj)
        {
            await Navigation.PushAsync(new NewGroupDirectoryPage());
        }
        #endregion
    }
}
