/*
 * Backs a profile screen for another agent. It keeps the selected Agent, offers back, chat,
 * message and call commands that act on that agent, and listens for UpdateUser messages from the
 * client to refresh the agent's details. Pages are pushed onto and popped from the INavigation
 * passed in. Chat, message and call all do nothing when no agent is selected or when the selected
 * agent is the logged-in one held in TorrerioData.
 */
using GarviTec.Commands;
using GarviTec.Views.Communications;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Resources;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels
{
    [Preserve(AllMembers = true)]
    public class OfficerProfileViewModel : BaseViewModel
    {
        #region Fileds
        private ImageSource officerPhoto;
        private string officerName;
        private string officerDepartment;
        private string officerDescription;
        private Agent selectedAgent;
        /// <summary>
        /// The page stack supplied by the constructor; the commands push and pop on it rather than
        /// using modal navigation.
        /// </summary>
        INavigation Navigation;
        #endregion

        #region Constructor
        public OfficerProfileViewModel(Agent selectedAgent, INavigation navigation)
        {
            this.Navigation = navigation;
            InitialiseCommands();
            SelectedAgent = selectedAgent;
            // The handler uses the constructor parameter rather than the field, so it keeps
            // updating the agent object originally passed in even if SelectedAgent is later
            // replaced. Updates apply only to a matching agent id, and only when the image path
            // differs. For example, a message with a new name but the same image path changes
            // nothing.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", (sender, args) => {
                if (args != null && selectedAgent != null && selectedAgent.Id == args.AgentId)
                {
                    if (selectedAgent.ProfileImageUri != args.ProfileImagePath)
                    {
                        selectedAgent.ProfileImageUri = args.ProfileImagePath;
                        selectedAgent.CellPhone = args.Phone;
                        selectedAgent.Name = args.Name;
                        selectedAgent.Email = args.EmailId;
                    }
                }
            });
        }
        #endregion

        #region Properties
        public ImageSource OfficerPhoto
        {
            get
            {
                return officerPhoto;
            }
            set
            {
                officerPhoto = value;
                OnPropertyChanged("OfficerPhoto");
            }
        }

        public string OfficerName
        {
            get
            {
                return officerName;
            }
            set
            {
                officerName = value;
                OnPropertyChanged("OfficerName");
            }
        }

        public string OfficerDepartment
        {
            get
            {
                return officerDepartment;
            }
            set
            {
                officerDepartment = value;
                OnPropertyChanged("OfficerDepartment");
            }
        }

        public string OfficerDescription
        {
            get
            {
                return officerDescription;
            }
            set
            {
                officerDescription = value;
                OnPropertyChanged("OfficerDescription");
            }
        }
        
        public Agent SelectedAgent
        {
            get
            {
                return selectedAgent;
            }

            set
            {
                selectedAgent = value;
                OnPropertyChanged("SelectedAgent");
            }
        }

        #endregion

        #region Command
        public DelegateCommand BackCommand { get; set; }
        public DelegateCommand ChatCommand { get; set; }
        public DelegateCommand MessageCommand { get; set; }
        public DelegateCommand CallCommand { get; set; }
        #endregion

        #region Methods
        private void InitialiseCommands()
        {
            BackCommand = new DelegateCommand(PopPage);
            ChatCommand = new DelegateCommand(NavigateToChatPage);
            MessageCommand = new DelegateCommand(NavigateToMessagePage);
            CallCommand = new DelegateCommand(NavigateToCallPage);
        }

        /// <summary>
        /// Pops one page off the stack given at construction.
        /// </summary>
        private async void PopPage(object obj)
        {
            await Navigation.PopAsync();
        }

        private async void NavigateToChatPage(object obj)
        {
            if (SelectedAgent != null && SelectedAgent.Id != TorrerioData.AgentId)
            {
                // Only the agent argument is supplied; the four other constructor arguments are
                // null.
                await Navigation.PushAsync(new PrivateChatPage(null, null, null, null, SelectedAgent));
            }
        }

        private async void NavigateToMessagePage(object obj)
        {
            if (SelectedAgent != null && SelectedAgent.Id != TorrerioData.AgentId)
            {
                // Same check as the chat command; here three arguments are null and the agent is
                // passed last.
                await Navigation.PushAsync(new PrivateMessagePage(null, null, null, SelectedAgent));
            }
        }

        /// <summary>
        /// A number must be non-empty and longer than one character, so "5" falls through to the
        /// not-registered popup. Any exception from the checks or from PhoneDialer.Open ends in the
        /// invalid-number popup.
        /// </summary>
        private async void NavigateToCallPage(object obj)
        {
            try
            {
                if (SelectedAgent != null && SelectedAgent.Id != TorrerioData.AgentId)
                {
                    if (!string.IsNullOrEmpty(SelectedAgent.CellPhone) && SelectedAgent.CellPhone.Length > 1)
                    {
                        PhoneDialer.Open(SelectedAgent.CellPhone);
                    }
                    else
                    {
                        await ShowPopup("Alert", AppResource.NumberNotRegisteredMessage, "Ok");
                    }
                }
            }
            catch (Exception e)
            {
                // Installed app on iPad does not have phone app hence wrapping call under try catch exception to fail gracefull
                await ShowPopup("Alert", AppResource.UserRegisteredNumberInValidMessage, "Ok");
            }
        }
        #endregion
    }
}
