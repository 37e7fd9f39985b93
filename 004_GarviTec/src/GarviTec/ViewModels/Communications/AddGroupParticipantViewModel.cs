/*
 * Backs a participant-picker page: the add command takes the selection held in SelectedMembers and
 * routes it by the page name given at construction. For the edit-group and group-chat pages it
 * broadcasts the selection over MessagingCenter and pops back. For private chat or private message
 * it pushes a new page carrying the selection; any other page name just pops. Two MessagingCenter
 * subscriptions keep SelectedIncidentAgents in step with profile-image updates and user deletions.
 */
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Enums;
using GarviTec.Models;
using GarviTec.Views.Communications;
using Newtonsoft.Json;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.GroupChat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels.Communications
{
    [Preserve(AllMembers = true)]
    public class AddGroupParticipantViewModel : CommonDirectoryViewModel
    {
        #region private members
        /// <summary>
        /// Only stored and exposed for binding; it is true when the caller is the edit-group or
        /// group-chat page.
        /// </summary>
        private bool isGroupChat = false;
        /// <summary>
        /// Kept as the raw string and compared with PageName enum names in AddGroupMember, so a
        /// null or unknown name falls through to the final pop-only branch.
        /// </summary>
        private string pageName;
        private INavigation Navigation;
        #endregion

        #region commands
        public ICommand SelectedOfficerCommand { get; set; }
        public DelegateCommand AddGroupMemberCommand { get; set; }

        #endregion

        /// <summary>
        /// A null pageName leaves IsGroupChat false and the stored pageName null.
        /// </summary>
        public AddGroupParticipantViewModel(INavigation navigation, string pageName = null)
        {
            Navigation = navigation;
            AddGroupMemberCommand = new DelegateCommand(AddGroupMember);
            SelectedMembers = new ObservableCollection<Object>();
            SelectedAgency = new Agency();

            if (pageName != null)
            {
                // Example: "GroupChat" or "EditGroup" gives true; "PrivateChat" gives false.
                IsGroupChat = pageName.Equals(PageName.EditGroup.ToString()) || pageName.Equals(PageName.GroupChat.ToString());
                this.pageName = pageName;
            }

            SetDefaultValues();

            // Update users
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", (sender, args) =>
            {
                // Updates only when the agent is listed and the path actually differs, so a
                // repeated message with the same path changes nothing.
                if (args != null &&
                    SelectedIncidentAgents != null &&
                    SelectedIncidentAgents.Any(x => x.Id == args.AgentId && x.ProfileImageUri != args.ProfileImagePath))
                {
                    SelectedIncidentAgents.First(x => x.Id == args.AgentId).ProfileImageUri = args.ProfileImagePath;
                }
            });

            // Delete users
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserRefreshArgs>(this, "DeleteUser", (sender, args) =>
            {
                // Acts only when the message concerns the current agent's view (AgentId equals
                // TorrerioData.AgentId) and the deleted user is someone else, so the current agent
                // is never removed from their own list.
                if (args != null &&
                    (args.AgentId == TorrerioData.AgentId && args.DeleteUserId != TorrerioData.AgentId) &&
                    SelectedIncidentAgents != null &&
                    SelectedIncidentAgents.Any(x => x.Id == args.DeleteUserId))
                {
                    // The FirstOrDefault and null check repeat the Any test above before removing.
                    var deleteUser = SelectedIncidentAgents.FirstOrDefault(x => x.Id == args.DeleteUserId);
                    if (deleteUser != null)
                    {
                        // Remove user from the UI
                        SelectedIncidentAgents.Remove(deleteUser);
                    }
                }
            });
        }

        public bool IsGroupChat
        {
            get => isGroupChat;
            set
            {
                isGroupChat = value;
                OnPropertyChanged("IsGroupChat");
            }
        }

        #region Methods
        /// <summary>
        /// Method to passing selected members to page according to select operation
        /// </summary>
        private async void AddGroupMember(object obj)
        {
            // An empty selection makes the command do nothing: no message and no navigation.
            if (SelectedMembers.Count > 0)
            {
                // MessagingCenter.Send runs subscribers synchronously, so the edit-group page
                // receives the members before this page is popped.
                if (pageName == PageName.EditGroup.ToString())
                {
                    // Select agents to add new members into Edit group member list menu
                    MessagingCenter.Send<AddGroupParticipantViewModel, ObservableCollection<object>>
                            (this, "AddMemberToEditGroupPage", SelectedMembers);
                    await Navigation.PopAsync();
                }
                else if (pageName == PageName.GroupChat.ToString())
                {
                    // Select agents to add new members into Group member list menu
                    MessagingCenter.Send<AddGroupParticipantViewModel, ObservableCollection<object>>
                                (this, "GroupMembers", SelectedMembers);
                    await Navigation.PopAsync();
                }
                else if (pageName == PageName.PrivateChat.ToString())
                {
                    // Select an agent to start a private chat 
                    await Navigation.PushAsync(new PrivateChatPage(null, null, null, SelectedMembers, null));                    
                }
                else if (pageName == PageName.PrivateMessage.ToString())
                {
                    // Select an agent to start a private message 
                    await Navigation.PushAsync(new PrivateMessagePage(null, null, SelectedMembers, null));
                }
                else
                {
                    // Select agents to add into Chat list
                    await Navigation.PopAsync();
                }

            }
        }
        #endregion
    }
}
