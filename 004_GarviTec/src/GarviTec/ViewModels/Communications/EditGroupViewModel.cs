/*
 * Backs a page that shows one group chat and lets the user rename it, add or remove members, leave
 * it or delete it. The constructor copies display values from the given Chat and subscribes to
 * MessagingCenter messages that keep the members, name, image and admin flag current. GroupMembers
 * is the same collection object as the chat's GroupChatMembers, so local removals change the chat
 * too. Server calls go through CaptinClientXamarinForms, resolved from Bootstrap.container and
 * sharing one cancellation token. Results reach other view models as MessagingCenter messages, and
 * PopPage then unwinds navigation back to the ChatTabbedPage.
 */
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Messages;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.GroupChat;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Enums;
using GarviTec.Models;
using GarviTec.Views;
using GarviTec.Views.Communications;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels.Communications
{
    /// <summary>
    /// With AllMembers set, Preserve keeps the linker from removing members that are reached only
    /// through bindings or reflection.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class EditGroupViewModel : BaseViewModel
    {
        #region Private Variables

        private string groupProfileImage;
        private string groupName;
        private DateTime createdDate;
        private int memberCount;
        private string createdByName;
        /// <summary>
        /// Holds the same collection object as chat.GroupChatMembers once GenerateGroupMembers has
        /// run, not a copy.
        /// </summary>
        private ObservableCollection<Agent> groupMembers;
        /// <summary>
        /// The chat being edited. Handlers update its fields in place so that every holder of the
        /// same instance sees the change.
        /// </summary>
        private Chat chat;
        private bool isGroupAdmin;
        /// <summary>
        /// One source shared by all server calls in this view model. The failure branches use it to
        /// skip the server error popup once cancellation has been requested.
        /// </summary>
        private CancellationTokenSource cancelToken;
        private INavigation Navigation;
        /// <summary>
        /// Reentry guards. Each handler clears its flag on entry and restores it afterwards, so
        /// taps made while a call is still running are ignored. ExitGroup uses canEditGroup, and
        /// ViewMember uses canShowMembers.
        /// </summary>
        private bool canEditGroup = true;
        private bool canDeleteGroup = true;
        private bool canRemoveMember = true;        
        private bool canShowMembers = true;
        /// <summary>
        /// Set once from the constructor argument and only exposed for binding here.
        /// </summary>
        private bool isOpenMultipleWindow;
        #endregion

        #region Public Properties
        public DelegateCommand AddMemberCommand { get; set; }
        public DelegateCommand BackButtonCommand { get; set; }
        public DelegateCommand EditCommand { get; set; }
        public DelegateCommand ExitCommand { get; set; }
        public DelegateCommand DeleteCommand { get; set; }
        public ICommand RemoveMemberCommand { get; set; }
        public ICommand MakeAdminCommand { get; set; }
        public DelegateCommand MemberViewCommand { get; set; }
        public string GroupProfileImage
        {
            set
            {
                groupProfileImage = value;
                OnPropertyChanged(nameof(GroupProfileImage));
            }
            get
            {
                return groupProfileImage;
            }
        }

        public string GroupName
        {
            set
            {
                groupName = value;
                OnPropertyChanged(nameof(GroupName));
            }
            get
            {
                return groupName;
            }
        }

        public DateTime CreatedDate
        {
            set
            {
                createdDate = value;
                OnPropertyChanged(nameof(CreatedDate));
            }
            get
            {
                return createdDate;
            }
        }

        public int MemberCount
        {
            set
            {
                memberCount = value;
                OnPropertyChanged(nameof(MemberCount));
            }
            get
            {
                return memberCount;
            }
        }

        public string CreatedByName
        {
            set
            {
                createdByName = value;
                OnPropertyChanged(nameof(CreatedByName));
            }
            get
            {
                return createdByName;
            }
        }

        public ObservableCollection<Agent> GroupMembers
        {
            set
            {
                groupMembers = value;
                OnPropertyChanged(nameof(GroupMembers));
            }
            get
            {
                return groupMembers;
            }
        }

        public Chat Chat
        {
            set
            {
                chat = value;
                OnPropertyChanged(nameof(Chat));
            }
            get
            {
                return chat;
            }
        }

        public bool IsGroupAdmin
        {
            set
            {
                isGroupAdmin = value;
                OnPropertyChanged(nameof(IsGroupAdmin));
            }
            get
            {
                return isGroupAdmin;
            }
        }
        public bool IsOpenMultipleWindow
        {
            set
            {
                isOpenMultipleWindow = value;
                OnPropertyChanged(nameof(IsOpenMultipleWindow));
            }
            get
            {
                return isOpenMultipleWindow;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// isOpenMultipleWindow defaults to false and is only stored. The chat must not be null,
        /// because its fields are read at once.
        /// </summary>
        public EditGroupViewModel(Chat chat, INavigation navigation, bool isOpenMultipleWindow = false)
        {
            IsOpenMultipleWindow = isOpenMultipleWindow;
            Navigation = navigation;
            Chat = chat;
            GroupProfileImage = chat.ProfileImage;
            GroupName = chat.Name;
            IsGroupAdmin = chat.IsAdmin;
            CreatedByName = chat.GroupOwnerName;
            CreatedDate = chat.CreatedUTC;
            // The token source is created before any command exists, so every server call made
            // through the commands has a token to pass.
            cancelToken = new CancellationTokenSource();
            // Runs before the commands and subscriptions are set up, so GroupMembers and
            // MemberCount are ready for the first binding pass.
            GenerateGroupMembers();
            BackButtonCommand = new DelegateCommand(NavigateToBack);
            AddMemberCommand = new DelegateCommand(AddGroupMember);
            EditCommand = new DelegateCommand(EditGroupName);
            ExitCommand = new DelegateCommand(ExitGroup);
            DeleteCommand = new DelegateCommand(DeleteGroup);
            RemoveMemberCommand = new Command(RemoveMember);
            MakeAdminCommand = new Command(MakeAdmin);
            MemberViewCommand = new DelegateCommand(ViewMember);

            // Receives a member selection sent by AddGroupParticipantViewModel. The work is moved
            // onto the main thread so the bound collection and properties change on the UI thread.
            MessagingCenter.Subscribe<AddGroupParticipantViewModel, ObservableCollection<object>>(this, "AddMemberToEditGroupPage", (sender, groupMembers) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await AddMembersToChatGroup(groupMembers);
                });
            });

            // These lambdas capture the constructor's chat parameter, the same instance held in
            // Chat. After EditGroupNamePage edits that object, only the name and image are re-read
            // from it.
            MessagingCenter.Subscribe<EditGroupNameViewModel, Chat>(this, "UpdateProfile", (sender, args) =>
            {
                GroupProfileImage = chat.ProfileImage;
                GroupName = chat.Name;
            });

            // Matches the group by chat Id. The removed member is dropped from the chat's list if
            // present, and GenerateGroupMembers is called even when no member matched, so the
            // count and owner flag are refreshed.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, RemoveMemberFromChatGroupArgs>(this, "RemoveMemberFromGroup", (sender, args) => {
                if (args != null && chat.Id == args.Id)
                {
                    var agent = chat.GroupChatMembers.FirstOrDefault(s => s.Id == args.MemberId);
                    if (agent != null)
                    {
                        chat.GroupChatMembers.Remove(agent);
                    }
                    GenerateGroupMembers();
                }
            });

            // Unlike the removal handler, this one matches the group by name, because the leave
            // message carries a group name rather than an Id.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, LeaveGroupArgs>(this, "LeftFromGroup", (sender, args) => {
                if (args != null && chat.Name.Equals(args.GroupName))
                {
                    var agent = chat.GroupChatMembers.FirstOrDefault(s => s.Id == args.UserId);
                    if (agent != null)
                    {
                        chat.GroupChatMembers.Remove(agent);
                    }
                    GenerateGroupMembers();
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UpdateChatGroupArgs>(this, "UpdateGroup", (sender, args) => {
                // A null image keeps the current one. An image URL that already contains "?sv=" is
                // used unchanged. Otherwise KeyVaultManager's access signature is appended: for
                // example "g.png" becomes "g.png" followed by the signature.
                if (args != null && Chat.Id == args.Id)
                {
                    var keyword = args.GroupImage == null || args.GroupImage.Contains("?sv=") ? args.GroupImage : args.GroupImage + KeyVaultManager.GetFileAccessSignature(args.GroupImage, false);
                    Chat.ProfileImage = keyword != null ? keyword : Chat.ProfileImage;
                    Chat.Name = args.GroupName;
                    GroupName = chat.Name;
                    GroupProfileImage = chat.ProfileImage;
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, AssignModeratorToChatGroupArgs>(this, "ChangeAdmin", (sender, args) => {
                // Only reacts when the current user is the new moderator of this group. Updates to
                // other members are not applied here.
                if (args != null && TorrerioData.AgentId == args.ModeratorId && Chat.Name.Equals(args.GroupName))
                {
                    var agent = Chat.GroupChatMembers.FirstOrDefault(s => s.Id == args.ModeratorId);
                    if (agent != null)
                    {
                        agent.IsGroupAdmin = true;
                        IsGroupAdmin = true;
                    }
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", (sender, args) => {
                // Rewrites a member's image only when the path actually differs, so repeated
                // identical updates change nothing.
                if (args != null && GroupMembers != null && GroupMembers.Any(x => x.Id == args.AgentId && x.ProfileImageUri != args.ProfileImagePath))
                {
                   GroupMembers.First(x => x.Id == args.AgentId).ProfileImageUri = args.ProfileImagePath;
                }
            });
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Points GroupMembers at the chat's own collection and marks the member whose Id equals
        /// GroupOwnerId as admin. For example, with owner B among A, B and C, B is flagged and
        /// MemberCount becomes 3. If the owner is not in the list, no flag is set.
        /// </summary>
        private void GenerateGroupMembers()
        {
            GroupMembers = chat.GroupChatMembers;
            var owner = GroupMembers.FirstOrDefault(s => s.Id == chat.GroupOwnerId);
            if (owner != null)
            {
                owner.IsGroupAdmin = true;
            }
            MemberCount = GroupMembers.Count;
        }

        /// <summary>
        /// The page is popped first. Listeners then get the chat Id as a string under
        /// "BackPageFromSeparateWindow".
        /// </summary>
        private async void NavigateToBack(object obj)
        {
            await Navigation.PopAsync();
            MessagingCenter.Send<object, string>(this, "BackPageFromSeparateWindow", Chat.Id.ToString());
        }

        private async void AddGroupMember(object obj)
        {
            // The selection made on that page comes back through the "AddMemberToEditGroupPage"
            // subscription set up in the constructor, when that message is sent.
            await Navigation.PushAsync(new AddGroupParticipantPage(PageName.EditGroup.ToString()));
        }

        private async void EditGroupName(object obj)
        {
            // Passes the same Chat instance, so edits made there are read back by the
            // "UpdateProfile" subscription.
            await Navigation.PushAsync(new EditGroupNamePage(Chat));
        }

        /// <summary>
        /// Leaves the group. A non-admin, or the last remaining member, leaves directly. An admin
        /// with other members first hands moderation to another member and then leaves, so the
        /// group is not left without a moderator.
        /// </summary>
        private async void ExitGroup(object obj)
        {
            if (canEditGroup)
            {
                canEditGroup = false;
                try
                {
                    // Either condition is enough to skip the handover. A sole member has nobody to
                    // hand moderation to.
                    if (IsGroupAdmin == false || GroupMembers.Count == 1)
                    {
                        var result = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.AlertText, string.Format(AppResource.ConfirmationForExitFromChatGroupMessage, Chat.Name), AppResource.AcceptButtonText, AppResource.CancelButtonText);

                        if (result)
                        {
                            var args = new LeaveGroupArgs();
                            {
                                args.UserId = TorrerioData.AgentId;
                                args.GroupName = Chat.Name;
                            }
                            var leftGroup = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).LeaveChatGroup(args, TorrerioData.AuthToken, cancelToken.Token);

                            // The reply is read in three ways: Success with Data true means the
                            // user left; Success with Data false shows the stored failure text;
                            // anything else shows the server's message.
                            if (leftGroup != null && leftGroup.Success && leftGroup.Data)
                            {
                                // Sent before the page stack is unwound, so listeners can drop
                                // this chat while the pages are still open.
                                MessagingCenter.Send(this, "RemoveGroup", Chat);
                                PopPage();
                            }
                            else if (leftGroup.Success && !leftGroup.Data)
                            {
                                IsBusy = false;
                                await ShowPopup("Alert", AppResource.FailedExitFromChatGroupMessage, "OK");
                            }
                            else
                            {
                                IsBusy = false;
                                if (!cancelToken.IsCancellationRequested)
                                {
                                    await ShowPopup("Alert", leftGroup.Message, "Ok");
                                }
                            }
                        }
                    }
                    else
                    {
                        var result = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.AlertText, string.Format(AppResource.ConfirmationForExitFromChatGroupMessage, Chat.Name), AppResource.AcceptButtonText, AppResource.CancelButtonText);

                        if (result)
                        {
                            IsBusy = true;
                            // The new moderator is the first member not flagged IsGroupAdmin. With
                            // members A (current user, admin), B and C, B is chosen.
                            var args = new AssignModeratorToChatGroupArgs
                            {
                                UserId = TorrerioData.AgentId,
                                GroupName = Chat.Name,
                                ModeratorId = GroupMembers.FirstOrDefault(s => s.IsGroupAdmin == false).Id
                            };
                            var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                            var agent = await captinClient.AssignModeratorToChatGroup(args, TorrerioData.AuthToken, cancelToken.Token);

                            if (agent != null && agent.Success && agent.Data != null)
                            {
                                // The owner name and Id are taken from the same first non-admin
                                // member used as ModeratorId, so the local chat matches the
                                // server's choice. In the example, GroupOwnerId becomes B's Id.
                                chat.GroupOwnerName = (GroupMembers.FirstOrDefault(s => s.IsGroupAdmin == false)).FirstName + " " + (GroupMembers.FirstOrDefault(s => s.IsGroupAdmin == false)).LastName;
                                chat.GroupOwnerId = (GroupMembers.FirstOrDefault(s => s.IsGroupAdmin == false)).Id;
                                // Compares the new owner with the current user. This is false in
                                // the normal handover, so the admin controls turn off before the
                                // user leaves.
                                chat.IsAdmin = TorrerioData.AgentId == chat.GroupOwnerId ? true : false;
                                IsGroupAdmin = chat.IsAdmin;
                                // Tells other views who the new admin is, passing the member
                                // object chosen above.
                                MessagingCenter.Send(this, "ChangeAdmin", (GroupMembers.FirstOrDefault(s => s.IsGroupAdmin == false)));
                                var leftArgs = new LeaveGroupArgs
                                {
                                    UserId = TorrerioData.AgentId,
                                    GroupName = Chat.Name
                                };
                                // The leave call is made only after the moderator handover
                                // succeeds. A failed handover stops here and shows agent.Message
                                // instead.
                                var leftGroup = await captinClient.LeaveChatGroup(leftArgs, TorrerioData.AuthToken, cancelToken.Token);

                                if (leftGroup != null && leftGroup.Success && leftGroup.Data)
                                {
                                    IsBusy = false;
                                    MessagingCenter.Send(this, "RemoveGroup", Chat);
                                    PopPage();
                                }
                                else if (leftGroup.Success && !leftGroup.Data)
                                {
                                    IsBusy = false;
                                    await ShowPopup("Alert", AppResource.FailedExitFromChatGroupMessage, "OK");
                                }
                                else
                                {
                                    IsBusy = false;
                                    if (!cancelToken.IsCancellationRequested)
                                    {
                                        await ShowPopup("Alert", leftGroup.Message, "Ok");
                                    }
                                }
                            }
                            else
                            {
                                IsBusy = false;
                                if (!cancelToken.IsCancellationRequested)
                                {
                                    await ShowPopup("Alert", agent.Message, "Ok");
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    IsBusy = false;
                    // Chooses the base class's NullErrorMessage when no chat is set, and
                    // ErrorMessage otherwise.
                    await ShowPopup("Alert", Chat == null ? NullErrorMessage : ErrorMessage, "Ok");
                }
                finally
                {
                    // Runs on every path, including an early return from a cancelled confirmation
                    // dialog, so the exit command always becomes usable again.
                    canEditGroup = true;
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then deletes the group by its Id on the server. On success it
        /// only unwinds the navigation stack, and it sends no message here.
        /// </summary>
        private async void DeleteGroup(object obj)
        {
            if (canDeleteGroup)
            {
                canDeleteGroup = false;
                try
                {
                    var result = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.ConfirmationForDeleteFromChatGroupMessage, AppResource.AcceptButtonText, AppResource.CancelButtonText);

                    if (result)
                    {
                        var deleteChatGroup = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).DeleteChatGroupAsync(Chat.Id, TorrerioData.AuthToken, cancelToken.Token);

                        if (deleteChatGroup != null && deleteChatGroup.Success && deleteChatGroup.Data)
                        {
                            PopPage();
                        }
                        else if (deleteChatGroup.Success && !deleteChatGroup.Data)
                        {
                            IsBusy = false;
                            await ShowPopup("Alert", AppResource.FailedDeleteFromChatGroupMessage, "OK");
                        }
                        else
                        {
                            IsBusy = false;
                            if (!cancelToken.IsCancellationRequested)
                            {
                                await ShowPopup("Alert", deleteChatGroup.Message, "Ok");
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    IsBusy = false;
                    await ShowPopup("Alert", Chat == null ? NullErrorMessage : ErrorMessage, "Ok");
                }
                finally
                {
                    canDeleteGroup = true;
                }
            }
        }

        /// <summary>
        /// The command parameter must be an Agent, normally the tapped member. Any other object is
        /// ignored without a server call.
        /// </summary>
        private async void RemoveMember(object obj)
        {
            if (canRemoveMember)
            {
                canRemoveMember = false;
                try
                {
                    var member = obj as Agent;
                    if (member != null)
                    {
                        IsBusy = true;
                        var args = new RemoveMemberFromChatGroupArgs();
                        {
                            args.UserId = TorrerioData.AgentId;
                            args.GroupName = GroupName;
                            args.MemberId = member.Id;
                        }
                        var removeMember = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).RemoveMemberFromChatGroup(args, TorrerioData.AuthToken, cancelToken.Token);

                        if (removeMember != null && removeMember.Success && removeMember.Data != null)
                        {
                            // Removing from GroupMembers also removes the member from
                            // chat.GroupChatMembers, because both names refer to one collection.
                            GroupMembers.Remove(member);
                            MemberCount = GroupMembers.Count;
                            // Sends two messages: one naming the removed member and one carrying
                            // the updated collection.
                            MessagingCenter.Send(this, "RemoveGroupMember", member);
                            MessagingCenter.Send<object, ObservableCollection<Agent>>(this, "AddOrUpdateGroupMembers", GroupMembers);
                            IsBusy = false;
                        }
                        else if (removeMember.Success && removeMember.Data == null)
                        {
                            IsBusy = false;
                            await ShowPopup("Alert", AppResource.FailedRemoveFromChatGroupMessage, "OK");
                        }
                        else
                        {
                            IsBusy = false;
                            if (!cancelToken.IsCancellationRequested)
                            {
                                await ShowPopup("Alert", removeMember.Message, "Ok");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    await ShowPopup("Alert", ex.Message, "OK");
                }
                finally
                {
                    canRemoveMember = true;
                }
            }
        }

        /// <summary>
        /// Only sets IsAdmin on a Chat passed as the command parameter. This view model's own Chat
        /// and IsGroupAdmin are not changed.
        /// </summary>
        private void MakeAdmin(object obj)
        {
            var chat = obj as Chat;
            if (chat != null)
            {
                chat.IsAdmin = true;
            }
        }

        /// <summary>
        /// The flag stays false until the profile page has been pushed and a further 100 ms have
        /// passed, so repeated taps in that window are ignored. No try/finally surrounds this,
        /// unlike the other guarded handlers.
        /// </summary>
        private async void ViewMember(object obj)
        {
            if (canShowMembers)
            {
                canShowMembers = false;
                var agent = obj as Agent;
              await  Navigation.PushAsync(new OfficerProfilePage(agent));
                await Task.Delay(100);
                canShowMembers = true;
            }
        }

        /// <summary>
        /// Sends the selected members' Ids to the server, then adds to GroupMembers the agents that
        /// are not already there, matched by Id. For example, with A and B present and B and C
        /// selected, only C is added and MemberCount becomes 3.
        /// </summary>
        async Task AddMembersToChatGroup(ObservableCollection<object> selectedMembers)
        {
            try
            {
                IsBusy = true;
                var args = new InviteToGroupChatArgs();
                {
                    args.UserId = TorrerioData.AgentId;
                    args.GroupName = GroupName;
                    args.Members = new List<Guid>();
                    // Every selected item is cast to Agent to read its Id. Any exception raised
                    // while building the request is caught below and its message shown.
                    foreach (var item in selectedMembers)
                    {
                        args.Members.Add((item as Agent).Id);
                    }
                }
                var addMembers = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).AddNewMembersToChatGroup(args, TorrerioData.AuthToken, cancelToken.Token);

                if (addMembers != null && addMembers.Success && addMembers.Data != null)
                {
                    // A new collection is created here only if none exists. That new collection
                    // would no longer be the chat's GroupChatMembers.
                    if (GroupMembers == null)
                    {
                        GroupMembers = new ObservableCollection<Agent>();
                    }
                    foreach (var item in selectedMembers)
                    {
                        var member = item as Agent;
                        if (member != null)
                        {
                            if (!GroupMembers.Any(s => s.Id == member.Id))
                            {
                                GroupMembers.Add(member);
                            }
                        }
                    }
                    MemberCount = GroupMembers.Count;
                    // Sends the full updated collection under two message names for different
                    // listeners.
                    MessagingCenter.Send(this, "NewGroupMembers", GroupMembers);
                    MessagingCenter.Send<object, ObservableCollection<Agent>>(this, "AddOrUpdateGroupMembers", GroupMembers);
                    IsBusy = false;
                }
                else if (addMembers.Success && addMembers.Data == null)
                {
                    IsBusy = false;
                    await ShowPopup("Alert", AppResource.FailedAddMemberToChatGroupMessage, "OK");
                }
                else
                {
                    IsBusy = false;
                    if (!cancelToken.IsCancellationRequested)
                    {
                        await ShowPopup("Alert", addMembers.Message, "Ok");
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Unwinds to the first ChatTabbedPage in the stack, popping only while that page is not on
        /// top. With the stack Root, ChatTabbed, Chat, EditGroup, the start index is 1 and the
        /// count is 4. The loop runs three times, pops twice, and stops popping once ChatTabbed is
        /// on top. With no ChatTabbedPage in the stack, nothing is popped.
        /// </summary>
        private async void PopPage()
        {
            var indexOfValue = Navigation.NavigationStack.FirstOrDefault(s => s is ChatTabbedPage);
            if (indexOfValue != null)
            {
                var initialIndex = Navigation.NavigationStack.IndexOf(indexOfValue);
                var totalIndexes = Navigation.NavigationStack.Count;

                // The count is read once before any pops, so the loop runs count minus index
                // times. Because the ChatTabbedPage itself is never popped, at most one fewer page
                // than that is removed.
                for (int i = initialIndex; i < totalIndexes; i++)
                {
                    if (!(Navigation.NavigationStack.LastOrDefault() is ChatTabbedPage))
                        await Navigation.PopAsync();
                }
            }
        }
        #endregion
    }
}
