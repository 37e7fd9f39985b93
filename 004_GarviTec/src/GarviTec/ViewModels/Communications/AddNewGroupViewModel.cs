/*
 * Drives the create-group page: it holds the group name, an optional picked image and the member
 * list, and its create command uploads the image, creates the group on the server, invites the
 * members, then opens the new group chat. The member list starts as copies of the Agent items
 * passed in, can shrink through the remove command, and has profile images refreshed by an
 * UpdateUser subscription. The canCreateGroup flag is shared by image picking and group creation,
 * so only one of them runs at a time and repeated taps are ignored. If inviting members fails, the
 * newly created group is deleted again. After a successful create and navigation, three
 * MessagingCenter messages tell other listeners about the new chat and its members.
 */
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Helper;
using GarviTec.Models;
using GarviTec.Views.Communications;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Infrastructure.Helper;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.GroupChat;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels.Communications
{
    [Preserve(AllMembers = true)]
    public class AddNewGroupViewModel : BaseViewModel
    {
        #region private members
        /// <summary>
        /// Holds the local path of the picked image until creation, then the address returned by
        /// the Azure upload replaces it.
        /// </summary>
        private string groupImage;
        private string groupName;
        private ImageSource groupProfileImage;
        private ObservableCollection<Agent> groupMembers;
        /// <summary>
        /// Reentrancy flag shared by GetGroupImage and CreateGroup; each resets it in finally, so
        /// an exception never leaves both commands blocked.
        /// </summary>
        private bool canCreateGroup = true;
        /// <summary>
        /// Created once per view model; its token goes to each server call, and it is checked
        /// before some error popups so a cancelled call shows nothing.
        /// </summary>
        private CancellationTokenSource cancelToken;
        private INavigation Navigation;
        #endregion
        #region commands
        public ICommand GroupImageCommand { get; set; }
        public ICommand RemoveSelectedMemberCommand { get; set; }
        public DelegateCommand CreateGroupCommand { get; set; }

        #endregion

        /// <summary>
        /// Members arrive as objects from the participant picker's selection; only Agent items are
        /// kept.
        /// </summary>
        public AddNewGroupViewModel(INavigation navigation, ObservableCollection<Object> groupMembers = null)
        {
            Navigation = navigation;
            GroupMembers = new ObservableCollection<Agent>();
            this.cancelToken = new CancellationTokenSource();
            GroupImageCommand = new Command(GetGroupImage);
            RemoveSelectedMemberCommand = new Command(RemoveSelectedMember);
            CreateGroupCommand = new DelegateCommand(CreateGroup);

            if (groupMembers != null)
            {
                GroupMembersInitialized(groupMembers);
            }

            // Update users
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", (sender, args) =>
            {
                if (args != null &&
                    GroupMembers != null &&
                    GroupMembers.Any(x => x.Id == args.AgentId && x.ProfileImageUri != args.ProfileImagePath))
                {
                    GroupMembers.First(x => x.Id == args.AgentId).ProfileImageUri = args.ProfileImagePath;
                }
            });
        }

        public string GroupImage
        {
            get => groupImage;
            set
            {
                groupImage = value;
                OnPropertyChanged("GroupImage");
            }
        }

        public string GroupName
        {
            get => groupName;
            set
            {
                groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        public ObservableCollection<Agent> GroupMembers
        {
            get => groupMembers;
            set
            {
                groupMembers = value;
                OnPropertyChanged("GroupMembers");
            }
            
        }

        public ImageSource GroupProfileImage
        {
            get => groupProfileImage;
            set
            {
                groupProfileImage = value;
                OnPropertyChanged("GroupProfileImage");
            }
        }

        /// <summary>
        /// Raw bytes of an image picked on UWP, passed with the path to the upload helper; it stays
        /// unset when the image comes from the media picker.
        /// </summary>
        public byte[] DataArray { get; set; }

        #region Methods

        /// <summary>
        /// Copies only Id, names and profile image URI into new Agent objects, so later changes to
        /// this list do not touch the picker's agents; non-Agent items are skipped.
        /// </summary>
        private void GroupMembersInitialized(ObservableCollection<Object> groupMembers = null)
        {
            if (groupMembers != null)
            {
                foreach (var theMember in groupMembers)
                {
                    if (theMember is Agent selectedMember && selectedMember != null)
                    {
                        GroupMembers.Add(new Agent
                        {
                            Id = selectedMember.Id,
                            FirstName = selectedMember.FirstName,
                            LastName = selectedMember.LastName,
                            ProfileImageUri = selectedMember.ProfileImageUri
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Method to Pick Profile image for New Group 
        /// </summary>
        private async void GetGroupImage(object obj)
        {
            // Ignored while another pick or a group creation is in progress.
            if (canCreateGroup)
            {
                canCreateGroup = false;
                try
                {
                    // UWP platform
                    if (Device.RuntimePlatform == "UWP")
                    {
                        string[] fileTypes = null;
                        fileTypes = new string[] { ".jpg", ".png", ".jpeg" };

                        FileData image = await CrossFilePicker.Current.PickFile(fileTypes);

                        if (image != null)
                        {
                            // The lambda reopens the picked file's stream each time the image
                            // source asks for it.
                            GroupProfileImage = ImageSource.FromStream(() => { return (image.GetStream()); });
                            GroupImage = image.FilePath;
                            DataArray = image.DataArray;
                        }
                    }

                    // In other platforms
                    else
                    {
                        MediaFile image = await CrossMedia.Current.PickPhotoAsync();
                        if (image != null)
                        {
                            GroupImage = image.Path;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Picker errors are shown as a popup, since an async void handler has no
                    // caller to catch them.
                    await ShowPopup("Alert", ex.Message, "Ok");
                }
                finally
                {
                    canCreateGroup = true;
                }
            }
            
        }

        /// <summary>
        /// Method to remove the member from the Group
        /// </summary>
        private void RemoveSelectedMember(object obj) => GroupMembers.Remove(obj as Agent);

        /// <summary>
        /// Method to create new group 
        /// </summary>
        private async void CreateGroup(object obj)
        {
            if (canCreateGroup)
            {
                canCreateGroup = false;
                try
                {
                    // A blank name or an empty member list makes the command do nothing; the
                    // finally still re-enables it.
                    if (!string.IsNullOrWhiteSpace(GroupName) && GroupMembers.Count > 0)
                    {
                        IsBusy = true;

                        // To Upload Group Image to the Azure blob storage
                        if (!string.IsNullOrWhiteSpace(GroupImage))
                        {
                            AzureOperationHelper azureOperationHelper = new AzureOperationHelper
                            {
                                srcPath = GroupImage,
                                data = DataArray
                            };
                            var uploadInAzure = await BaseViewModel.UploadFileInAzure(azureOperationHelper, false);
                            if (uploadInAzure == null)
                            {
                                IsBusy = false;
                                await ShowPopup("Alert", AppResource.AzureImageUploadErrorMessage, "Ok");
                                return;
                            }
                            GroupImage = uploadInAzure;
                        }

                        // Create new Group
                        var createNewGroup = new CreateChatGroupArgs
                        {
                            GroupImage = GroupImage,
                            GroupName = GroupName,
                            UserId = TorrerioData.AgentId
                        };

                        // The client is resolved from the container on each create.
                        var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                        ApiResult<ChatGroup> createGroupResult = await captinClient.CreateChatGroupAsync(createNewGroup, TorrerioData.AuthToken, cancelToken.Token);
                        if (createGroupResult != null && createGroupResult.Success && createGroupResult.Data != null)
                        {
                            // A successful response with an empty group name is read as the server
                            // rejecting the name, and no members are invited.
                            if (string.IsNullOrEmpty(createGroupResult.Data.GroupName)) // Error Message from the server
                            {
                                IsBusy = false;
                                await ShowPopup("Alert", AppResource.GroupNameExistMessage, "Ok");
                            }
                            else
                            {
                                // then add members to group
                                InviteToGroupChatArgs inviteToGroupChatArgs = new InviteToGroupChatArgs
                                {
                                    UserId = TorrerioData.AgentId,
                                    GroupName = this.GroupName,
                                    Members = new List<Guid>()
                                };

                                // Only the members chosen on this page are invited; the creator
                                // goes separately as UserId.
                                foreach (Agent agent in GroupMembers)
                                {
                                    inviteToGroupChatArgs.Members.Add(agent.Id);
                                }

                                ApiResult<ChatGroup> addMembersResult = await captinClient.AddNewMembersToChatGroup(inviteToGroupChatArgs, TorrerioData.AuthToken, cancelToken.Token);
                                if (addMembersResult != null && addMembersResult.Success && addMembersResult.Data != null)
                                {
                                    IsBusy = false;
                                    // Re-reads the name and member list after the awaits before
                                    // building the chat.
                                    if (!string.IsNullOrWhiteSpace(GroupName) && GroupMembers.Count > 0)
                                    {
                                        // For New Chat screen
                                        ObservableCollection<Agent> newMembers = new ObservableCollection<Agent>(createGroupResult.Data.Members.Concat(this.GroupMembers));
                                        var newChat = new Chat
                                        {
                                            Id = createGroupResult.Data.Id,
                                            Name = createGroupResult.Data.GroupName,
                                            ProfileImage = createGroupResult.Data.GroupImage == null ? createGroupResult.Data.GroupImage :
                                            createGroupResult.Data.GroupImage + KeyVaultManager.GetFileAccessSignature(createGroupResult.Data.GroupImage, false),
                                            Message = string.Empty,
                                            UnReadMessageCount = "0",
                                            LastReadDateTime = null,
                                            GroupChatMembers = newMembers,
                                            GroupChatMessages = createGroupResult.Data.Messages,
                                            IsAdmin = createGroupResult.Data.OwnerId == TorrerioData.AgentId ? true : false,
                                            CreatedUTC = createGroupResult.Data.CreatedUTC,
                                            GroupOwnerName = createGroupResult.Data.Owner?.FirstName + " " + createGroupResult.Data.Owner?.LastName,
                                            GroupOwnerId = createGroupResult.Data.OwnerId
                                        };

                                        // Non-UWP platforms navigate through the PageNavigation
                                        // helper; UWP pushes the page directly.
                                        if (Device.RuntimePlatform != "UWP")
                                        {
                                            await PageNavigation.NavigationAsync(new GroupChatPage(newChat), true, 0, true, Navigation);
                                        }
                                        else
                                        {
                                            await Navigation.PushAsync(new GroupChatPage(newChat), true);
                                        }

                                        // For Update the create group page
                                        MessagingCenter.Send(this, "GroupInitialized", true);

                                        // Create group Message sender to the Chat page
                                        MessagingCenter.Send<AddNewGroupViewModel, Chat>(this, "AddNewGroup", newChat);

                                        // Add Members for Signal R
                                        MessagingCenter.Send<object, ObservableCollection<Agent>>(this, "AddOrUpdateGroupMembers", newMembers);
                                    }
                                }
                                else
                                {
                                    // Delete Chat Group if adding new members to the group failed
                                    ApiResult<bool> removeChatGroup = await captinClient.DeleteChatGroupAsync(createGroupResult.Data.Id, TorrerioData.AuthToken, cancelToken.Token);
                                    if (!removeChatGroup.Success)
                                    {
                                        if (!cancelToken.IsCancellationRequested)
                                            await ShowPopup("Alert", removeChatGroup.Message, "Ok");
                                        IsBusy = false;
                                    }
                                    else
                                    {
                                        IsBusy = false;
                                        await ShowPopup("Alert", addMembersResult.Message, "Ok");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Add new Group is not succeeded
                            if (createGroupResult == null || !createGroupResult.Success || createGroupResult.Data == null)
                            {
                                IsBusy = false;
                                if (!cancelToken.IsCancellationRequested)
                                    await ShowPopup("Alert", createGroupResult.Message, "Ok");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one from a server call, clears the busy indicator
                    // and shows its message.
                    IsBusy = false;
                    await ShowPopup("Alert", ex.Message, "Ok");
                }
                finally
                {
                    canCreateGroup = true;
                }
            }
        }

        #endregion
    }
}
