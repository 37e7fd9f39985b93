namespace TORRERIO.Core.ViewModels
{
    using System;
    using System.Linq;
    using System.Threading;
    using GarviTec.Commands;
    using GarviTec.DependencyInjection;
    using GarviTec.Interface;
    using GarviTec.ViewModels;
    using GarviTec.Views;
    using ZaltaTo.Captin.Client;
    using ZaltaTo.Captin.Client.Services.Response;
    using ZaltaTo.Captin.Messages.CaptinMessageArgs;
    using ZaltaTo.Captin.Models.Agency;
    using ZaltaTo.Captin.Models.Resources;
    using ZaltaTo.TORRERIO;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    /// <summary>
    /// Main view master view model.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MainViewMasterViewModel : BaseViewModel
    {
        private string name;
        private string emailId;
        private string profileImagePath;
        private decimal versionNumber;
        private string serverName;
        private bool isActivate;
        private bool isOpenActivationAlertWindow;
        private string phone;
        private string shiftEndReason;
        private bool isShiftTimingOver = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewMasterViewModel"/> class.
        /// </summary>
        public MainViewMasterViewModel()
        {
            this.ViewProfileCommand = new DelegateCommand(this.ViewProfile);
            this.SignoutCommand = new DelegateCommand(this.Signout);
            this.CancelCommand = new DelegateCommand(this.CancelActivate);
            this.SubmitCommand = new DelegateCommand(this.SubmitActivate);
            this.Name = Application.Current.Properties["AgentName"]?.ToString();
            this.EmailId = Application.Current.Properties["AgentEmail"]?.ToString();
            this.ProfileImagePath = Application.Current.Properties["AgentProfileImage"]?.ToString();
            this.VersionNumber = 1M;
            this.Phone = Application.Current.Properties["AgentPhoneNumber"]?.ToString();
            this.ServerName = Application.Current.Properties["BaseURL"].ToString();
            // A missing IsAgentActive key counts as inactive.
            bool isAgentActive = Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Application.Current.Properties["IsAgentActive"] : false;
            // Setting IsActivate to false runs CheckActivate, which opens the activation window.
            // The next line must stay after it so the window starts closed.
            if (!isAgentActive)
            {
                this.IsActivate = false;
                this.IsOpenActivationAlertWindow = false;
            }

            // UpdateUser messages for other agents are ignored. Matching ones update the bindings
            // and persist to Properties, so the next construction reads the new values.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", async (sender, args) =>
                    {
                        if (args != null && args.AgentId == App.AgentId)
                        {
                            this.Name = args.Name;
                            this.Phone = args.Phone;
                            this.ProfileImagePath = args.ProfileImagePath;
                            Application.Current.Properties["AgentName"] = this.Name;
                            Application.Current.Properties["AgentProfileImage"] = this.ProfileImagePath;
                            Application.Current.Properties["AgentPhoneNumber"] = this.Phone;
                            await Application.Current.SavePropertiesAsync();

                        }
                    });
            // This handler can only switch IsActivate on. A stored false leaves the current state
            // as it is.
            MessagingCenter.Subscribe<object>(this, "UpdateActiveStatus", (sender) =>
            {
                if (Application.Current.Properties.ContainsKey("IsAgentActive"))
                {
                    var isActive = Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Application.Current.Properties["IsAgentActive"] : false;
                    if (isActive)
                    {
                        this.IsActivate = true;
                    }
                }
            });
        }

        /// <summary>
        /// Gets or sets the view profile command.
        /// </summary>
        /// <value>The view profile command.</value>
        public DelegateCommand ViewProfileCommand { get; set; }

        /// <summary>
        /// Gets or sets the signout command.
        /// </summary>
        /// <value>The signout command.</value>
        public DelegateCommand SignoutCommand { get; set; }

        /// <summary>
        /// Gets or sets the cancel command.
        /// </summary>
        /// <value>The cancel command.</value>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets the submit command.
        /// </summary>
        /// <value>The submit command.</value>
        public DelegateCommand SubmitCommand { get; set; }

        /// <summary>
        /// Gets or sets the name of the profile user.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the email id m.
        /// </summary>
        /// <value>The email identifier.</value>
        public string EmailId
        {
            get
            {
                return this.emailId;
            }

            set
            {
                this.emailId = value;
                this.OnPropertyChanged("EmailId");
            }
        }

        /// <summary>
        /// Gets or sets the profile image path.
        /// </summary>
        /// <value>The profile image path.</value>
        public string ProfileImagePath
        {
            get
            {
                return this.profileImagePath;
            }

            set
            {
                this.profileImagePath = value;
                this.OnPropertyChanged("ProfileImagePath");
            }
        }

        /// <summary>
        /// Gets or sets the version number.
        /// </summary>
        /// <value>The version number.</value>
        public decimal VersionNumber
        {
            get
            {
                return this.versionNumber;
            }

            set
            {
                this.versionNumber = value;
                this.OnPropertyChanged("VersionNumber");
            }
        }

        /// <summary>
        /// Gets or sets the servername.
        /// </summary>
        /// <value>The ServerName.</value>
        public string ServerName
        {
            get
            {
                return this.serverName;
            }

            set
            {
                this.serverName = value;
                this.OnPropertyChanged("ServerName");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MainViewMasterViewModel"/> is activate.
        /// </summary>
        /// <value><c>true</c> if is activate; otherwise, <c>false</c>.</value>
        public bool IsActivate
        {
            get
            {
                return this.isActivate;
            }

            // Every assignment runs CheckActivate before notifying, even when the value is
            // unchanged. So assigning false always reopens the activation window.
            set
            {
                this.isActivate = value;
                this.CheckActivate(this.isActivate);
                this.OnPropertyChanged("IsActivate");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MainViewMasterViewModel"/> is open activation alert window.
        /// </summary>
        /// <value><c>true</c> if is open activation alert window; otherwise, <c>false</c>.</value>
        public bool IsOpenActivationAlertWindow
        {
            get
            {
                return this.isOpenActivationAlertWindow;
            }

            set
            {
                this.isOpenActivationAlertWindow = value;
                this.OnPropertyChanged("IsOpenActivationAlertWindow");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MainViewMasterViewModel"/> is shift timing over.
        /// </summary>
        /// <value><c>true</c> if is shift timing over; otherwise, <c>false</c>.</value>
        public bool IsShiftTimingOver
        {
            get
            {
                return this.isShiftTimingOver;
            }

            set
            {
                this.isShiftTimingOver = value;
                this.OnPropertyChanged("IsShiftTimingOver");
            }
        }

        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        /// <value>The phone.</value>
        public string Phone
        {
            get
            {
                return this.phone;
            }

            set
            {
                this.phone = value;
                this.OnPropertyChanged("Phone");
            }
        }

        /// <summary>
        /// Gets or sets the shift end reason.
        /// </summary>
        /// <value>The shift end reason.</value>
        public string ShiftEndReason
        {
            get
            {
                return this.shiftEndReason;
            }

            set
            {
                this.shiftEndReason = value;
                this.OnPropertyChanged("ShiftEndReason");
            }
        }

        /// <summary>
        /// Submits the activate agent.
        /// </summary>
        /// <param name="obj">Object.</param>
        private async void SubmitActivate(object obj)
        {
            // Once the shift is over no reason is needed. Before that, a non-blank ShiftEndReason
            // is required. Passing true makes Signout deactivate even though IsActivate is false.
            if (this.isShiftTimingOver || !string.IsNullOrWhiteSpace(this.shiftEndReason))
            {
                this.Signout(true);
            }
            else
            {
                await ShowPopup("Alert", AppResource.ReasonShouldNotBeEmptyMessage, "Ok");
            }
        }

        /// <summary>
        /// Cancels the activation change.
        /// </summary>
        /// <param name="obj">Object.</param>
        private void CancelActivate(object obj)
        {
            // Setting true also broadcasts IsActive and CanShowFeatures through CheckActivate.
            this.IsActivate = true;
            this.IsOpenActivationAlertWindow = false;
        }

        /// <summary>
        /// Signout.
        /// </summary>
        /// <param name="obj">System.Object.</param>
        private async void Signout(object obj)
        {
            // The server is asked to deactivate only when the agent is active or obj is boolean
            // true. In every case the local session is cleared and the login page shown.
            if (this.IsActivate || (obj != null && (obj is bool) && (bool)obj))
            {
                try
                {
                    this.IsBusy = true;
                    CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

                    var deactivation = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).DeactivateAgentAsync(App.AgentId, this.ShiftEndReason, App.AuthToken, cancelTokenSource.Token);
                    // A failed deactivation is reported, but local state is still reset below.
                    if (!deactivation.Success)
                    {
                        await ShowPopup("Alert", deactivation.Message, "Ok");
                    }

                    BaseViewModel.UpdateOnlineStatus(false);
                    Application.Current.Properties["IsAgentActive"] = false;
                    App.AgentId = default(Guid);
                    App.IncidentId = default(Guid);

                    this.IsBusy = false;
                }
                catch (Exception ex)
                {
                    this.IsBusy = false;
                    await ShowPopup("Alert", ex.Message, "Ok");
                }
            }

            // BaseURL is read before Clear and written back afterwards, so the login page keeps
            // the same server. It is written after SavePropertiesAsync, so it is held only in
            // memory until the next save.
            var ServerName = "";
            if (Application.Current.Properties.ContainsKey("BaseURL"))
            {
                ServerName = Application.Current.Properties["BaseURL"].ToString();
            }

            Application.Current.Properties.Clear();
            await Application.Current.SavePropertiesAsync();
            // Properties.Clear does not touch SecureStorage, so the token is removed separately.
            SecureStorage.Remove("AuthToken");
            if (App.notificationItems.Any())
            {
                App.notificationItems.Clear();
            }

            this.IsOpenActivationAlertWindow = false;
            Application.Current.Properties["BaseURL"] = ServerName;

            // Replacing MainPage drops the whole navigation stack.
            Application.Current.MainPage = new LoginPage();
        }

        /// <summary>
        /// View profile.
        /// </summary>
        /// <param name="obj">Object.</param>
        private async void ViewProfile(object obj)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new ProfileInformationPage(this.ProfileImagePath, this.Name, this.Phone, this.EmailId));
        }

        /// <summary>
        /// Checks the activate.
        /// </summary>
        /// <param name="isActivate">If set to <c>true</c> is activate.</param>
        private void CheckActivate(bool isActivate)
        {
            // False opens the activation window and true announces active status. IsPresent false
            // is sent in both cases.
            if (!isActivate)
            {
                this.IsOpenActivationAlertWindow = true;
            }
            else
            {
                var activeStatus = new string[] { "true" };
                MessagingCenter.Send(this, "IsActive", activeStatus);
                MessagingCenter.Send<object, bool>(this, "CanShowFeatures", true);
            }

            MessagingCenter.Send(this, "IsPresent", false);
        }
    }
}
