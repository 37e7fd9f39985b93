/*
 * Backs the login and forgot-password screens. It holds the entered credentials, validates them
 * with an email regex and an eight-character password minimum, and decides when the login and send
 * commands may run. The validation methods set the invalid and enabled flags, and the enabled
 * setters call ChangeCanExecute so the Command objects re-read those flags through their
 * canExecute lambdas. Login runs a fixed chain against the client from the Bootstrap container:
 * login, agent id lookup and profile fetch. It then either forces a password reset, or saves the
 * profile, joins the SignalR hub and publishes OpenMainView.
 */
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Views;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels
{
    [Preserve(AllMembers = true)]
    public class LoginViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Login form state. The invalid flags are set by the validation methods and read by
        /// ShouldEnableLoginButton to derive the enabled flag.
        /// </summary>
        private string loginEmail;
        private bool isLoginEmailInvalid;
        private string loginPassword;
        private bool isLoginPasswordInvald;
        private bool isLoginButtonEnabled;

        private string forgotPasswordEmail;
        private bool isForgotPasswordEmailInvalid;
        private bool isForgotPasswordButtonEnabled;

        /// <summary>
        /// isPassword starts true and is flipped by ShowPasswordCommand;
        /// togglePasswordVisibilityText is always derived from it and never taken from the value
        /// assigned.
        /// </summary>
        private bool isPassword;
        private string togglePasswordVisibilityText;
        /// <summary>
        /// Passed to the agent lookup, profile, activation and mark-temporary calls; once
        /// cancellation has been requested on it, the popups for server failures are skipped.
        /// </summary>
        private CancellationTokenSource cancelToken;
        #endregion

        #region Constructor
        public LoginViewModel()
        {
            // IsPassword is set first so the toggle text comes out as Show. InitializeCommands
            // must run before anything assigns IsLoginButtonEnabled or
            // IsForgotPasswordButtonEnabled, because those setters cast the commands and call
            // ChangeCanExecute, which would throw on a null command.
            IsPassword = true;
            cancelToken = new CancellationTokenSource();
            InitializeCommands();
            // ServerName is filled only when a BaseURL entry exists in Application properties;
            // otherwise it stays null.
            if (Application.Current.Properties.ContainsKey("BaseURL"))
            {
                ServerName = Application.Current.Properties["BaseURL"].ToString();
            }
        }

        #endregion

        #region Properties
        public string LoginEmail
        {
            get
            {
                return loginEmail;
            }
            set
            {
                loginEmail = value;
                OnPropertyChanged("LoginEmail");
            }
        }

        public bool IsLoginEmailInvalid
        {
            get
            {
                return isLoginEmailInvalid;
            }

            set
            {
                isLoginEmailInvalid = value;
                OnPropertyChanged("IsLoginEmailInvalid");
            }
        }

        public string LoginPassword
        {
            get
            {
                return loginPassword;
            }
            set
            {
                loginPassword = value;
                OnPropertyChanged("LoginPassword");
            }
        }

        public bool IsLoginPasswordInvalid
        {
            get
            {
                return isLoginPasswordInvald;
            }
            set
            {
                isLoginPasswordInvald = value;
                OnPropertyChanged("IsLoginPasswordInvalid");
            }
        }

        public bool IsLoginButtonEnabled
        {
            get
            {
                return isLoginButtonEnabled;
            }
            set
            {
                if (string.IsNullOrEmpty(LoginEmail) || string.IsNullOrEmpty(LoginPassword))
                {
                    isLoginButtonEnabled = false;
                }
                else
                {
                    isLoginButtonEnabled = value;
                }
                OnPropertyChanged("IsLoginButtonEnabled");
                ((Command)LoginCommand).ChangeCanExecute();
            }
        }

        public bool IsDebugVersion
        {
            // Always false; nothing in this class changes it.
            get
            {
                return false;
            }
        }

        public string ServerName { get; set; }

        public Thickness SafeAreaiOS { get; set; }

        public string ForgotPasswordEmail
        {
            get
            {
                return forgotPasswordEmail;
            }
            set
            {
                forgotPasswordEmail = value;
                OnPropertyChanged("ForgotPasswordEmail");
            }
        }

        public bool IsForgotPasswordEmailInvalid
        {
            get
            {
                return isForgotPasswordEmailInvalid;
            }
            set
            {
                isForgotPasswordEmailInvalid = value;
                OnPropertyChanged("IsForgotPasswordEmailInvalid");
            }
        }

        public bool IsForgotPasswordButtonEnabled
        {
            get
            {
                return isForgotPasswordButtonEnabled;
            }
            // Same rule as IsLoginButtonEnabled: an empty ForgotPasswordEmail forces false, and
            // ForgotPasswordSendCommand is told to re-query CanExecute.
            set
            {
                if (string.IsNullOrEmpty(ForgotPasswordEmail))
                {
                    isForgotPasswordButtonEnabled = false;
                }
                else
                {
                    isForgotPasswordButtonEnabled = value;
                }
                ((Command)ForgotPasswordSendCommand).ChangeCanExecute();

                OnPropertyChanged("IsForgotPasswordButtonEnabled");
            }
        }
        public DelegateCommand ForgotPasswordCommand { get; set; }
        public ICommand ForgotPasswordSendCommand { get; set; }
        public DelegateCommand PopCommand { get; set; }
        public ICommand LoginCommand { get; set; }
        public ICommand ShowPasswordCommand { get; set; }
        public DelegateCommand SignupCommand { get; set; }

        public bool IsPassword
        {
            get => isPassword;
            // The string given to TogglePasswordVisibilityText is ignored, because its setter
            // recomputes the text from isPassword. That is why the field must be updated before
            // this assignment.
            set
            {
                isPassword = value;
                TogglePasswordVisibilityText = "Changes";
                OnPropertyChanged("IsPassword");
            }
        }

        public string TogglePasswordVisibilityText
        {
            get => togglePasswordVisibilityText;
            // Derives the text from IsPassword, whatever value is passed in: true gives Show and
            // false gives Hide.
            set
            {
                if (IsPassword)
                    togglePasswordVisibilityText = "Show";
                else
                    togglePasswordVisibilityText = "Hide";

                OnPropertyChanged("TogglePasswordVisibilityText");
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Only the send and login commands are Command objects with a canExecute delegate, and
        /// their state is refreshed through ChangeCanExecute in the flag setters. An AgentEmail
        /// saved by an earlier login pre-fills the email field without running validation.
        /// </summary>
        private void InitializeCommands()
        {
            ForgotPasswordCommand = new DelegateCommand(NavigateToForgotPasswordPage);
            ForgotPasswordSendCommand = new Command(SendForgotPasswordEmail, CanExecuteForgotPasswordButton());
            PopCommand = new DelegateCommand(PopPage);
            LoginCommand = new Command(NavigateToMainViewPage, CanExecuteLoginButton());
            ShowPasswordCommand = new Command(ShowPassword);
            SignupCommand = new DelegateCommand(NavigateToSignupPage);
            if (Application.Current.Properties.ContainsKey("AgentEmail"))
            {
                LoginEmail = Application.Current.Properties["AgentEmail"].ToString();
            }
        }
        /// <summary>
        /// Re-entry guard for SendForgotPasswordEmail. It is set to false before the first await
        /// and back to true in finally, so repeated taps while a request is in flight are ignored.
        /// </summary>
        private bool canSendForgotPassword = true;
        /// <summary>
        /// Opens the forgot-password page modally; PopCommand and a successful send remove it again
        /// with PopModalAsync.
        /// </summary>
        async void NavigateToForgotPasswordPage(object obj)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new ForgotPasswordPage());
        }

        /// <summary>
        /// Does not navigate itself; it only publishes OpenSignUpPage with this view model as the
        /// sender.
        /// </summary>
        private void NavigateToSignupPage(object obj)
        {
            MessagingCenter.Send<object>(this, "OpenSignUpPage");
        }

        /// <summary>
        /// Re-entry guard for login, following the same pattern as canSendForgotPassword, because
        /// the async void handler can be invoked again while it awaits the server.
        /// </summary>
        bool canLogin = true;
        /// <summary>
        /// Runs the login chain, stopping with a popup at the first failed step. Exit paths reset
        /// IsBusy themselves, because finally only restores canLogin.
        /// </summary>
        private async void NavigateToMainViewPage()
        {
            if (canLogin)
            {
                canLogin = false;
                try
                {
                    IsBusy = true;
                    // Turns off the button and LoginCommand for the whole attempt. Nothing in this
                    // method turns them back on; the validation methods do.
                    IsLoginButtonEnabled = false;
                    CaptinClientXamarinForms captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                    var response = await captinClient.LoginAsync(LoginEmail, LoginPassword, false);
                    // Success needs a response with Success set and a token. The token is stored
                    // in TorrerioData and published as AuthToken before the agent calls, which
                    // depend on it.
                    if (response != null && response.Success && response.AuthToken != null)
                    {
                        TorrerioData.AuthToken = response.AuthToken;
                        MessagingCenter.Send<object, string>(this, "AuthToken", response.AuthToken);
                        var agentIdResult = await captinClient.GetAgentId(LoginEmail, TorrerioData.AuthToken, cancelToken.Token);
                        if (!agentIdResult.Success)
                        {
                            IsBusy = false;
                            if (!cancelToken.IsCancellationRequested)
                            {
                                await ShowPopup("Alert", agentIdResult.Message, "Ok");
                            }
                            return;
                        }
                        else
                        {
                            // A successful lookup that yields no id, either missing or Guid.Empty,
                            // is treated as an unknown user.
                            if (agentIdResult.Data == null || agentIdResult.Data == Guid.Empty)
                            {
                                IsBusy = false;
                                await ShowPopup("Alert", AppResource.UserNotExistMessage, "Ok");
                                return;
                            }
                        }

                        var agentId = agentIdResult.Data;
                        TorrerioData.AgentId = agentId;

                        MessagingCenter.Send<object, Guid>(this, "AgentId", TorrerioData.AgentId);

                        var agentProfileResult = await captinClient.GetAgentProfileDetails(agentId, TorrerioData.AuthToken, cancelToken.Token);
                        if (!agentProfileResult.Success)
                        {
                            IsBusy = false;
                            if (!cancelToken.IsCancellationRequested)
                            {
                                await ShowPopup("Alert", agentProfileResult.Message, "Ok");
                            }
                            return;
                        }
                        
                        var agentDetails = agentProfileResult.Data;
                        // Temporary password: only the email and id are saved, and the main page
                        // is replaced with ResetPasswordPage instead of opening the main view. On
                        // this path the token is not written to SecureStorage.
                        if (agentDetails.IsTemporaryPassword)
                        {
                            Application.Current.Properties["AgentEmail"] = agentDetails.Email;
                            Application.Current.Properties["AgentId"] = agentId;
                            await Application.Current.SavePropertiesAsync();
                            IsBusy = false;
                            Application.Current.MainPage = new ResetPasswordPage();
                        }
                        else
                        {
                            // Profile fields are persisted with SavePropertiesAsync, and then the
                            // token goes to SecureStorage. IsAgentActive is true only on UWP,
                            // which matches the activation call below that runs only there.
                            Application.Current.Properties["AgentId"] = agentId;
                            Application.Current.Properties["AgentName"] = agentDetails.Name;
                            Application.Current.Properties["AgentEmail"] = agentDetails.Email;
                            Application.Current.Properties["AgentPhoneNumber"] = agentDetails.CellPhone;
                            Application.Current.Properties["AgentProfileImage"] = agentDetails.ProfileImageUri;
                            Application.Current.Properties["IsAgentActive"] = Device.RuntimePlatform == Device.UWP ? true : false;
                            Application.Current.Properties["AgentAgencyId"] = agentDetails.AgencyID;

                            await Application.Current.SavePropertiesAsync();
                            await SecureStorage.SetAsync("AuthToken", response.AuthToken);

                            // There is no UI to update agent to active on UWP hence agent is set to active at this point only
                            if (Device.RuntimePlatform == Device.UWP)
                            {
                                var updateActiveResult = await captinClient.ActivateAgentAsync(TorrerioData.AgentId, TorrerioData.AuthToken,cancelToken.Token);
                                if (!updateActiveResult.Success)
                                {
                                    IsBusy = false;
                                    if (!cancelToken.IsCancellationRequested)
                                    {
                                        await ShowPopup("Alert", updateActiveResult.Message, "Ok");
                                    }
                                    return;
                                }
                            }

                            // If on the off chance hub is not connted before attempt to join then connect hub and then try joining again
                            if (captinClient.connectionManager == null || captinClient.connectionManager.Connection == null || captinClient.connectionManager.Connection.ConnectionId == null)
                            {
                                // After ConnectHub, a Reconnected handler is attached that rejoins
                                // the hub with the agent id whenever the connection is restored.
                                // The immediate join happens only if the state is already
                                // Connected.
                                await captinClient.ConnectHub();
                                if (captinClient.connectionManager.Connection != null)
                                {
                                    captinClient.connectionManager.Connection.Reconnected += async (error) => {
                                        await captinClient.JoinHub(TorrerioData.AgentId.ToString());
                                    };
                                    if (captinClient.connectionManager.Connection.State == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                                    {
                                        await captinClient.JoinHub(TorrerioData.AgentId.ToString());
                                    }
                                }
                            }
                            else if (captinClient.connectionManager != null && captinClient.connectionManager.Connection != null && captinClient.connectionManager.Connection.ConnectionId != null && captinClient.connectionManager.Connection.State == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                            {
                                // Already connected: the agent joins directly, and no Reconnected
                                // handler is attached on this branch. A connection that has an id
                                // but is not in the Connected state joins in neither branch.
                                await captinClient.JoinHub(TorrerioData.AgentId.ToString());
                            }
                            IsBusy = false;
                            // AgencyId is published only when the profile has one; OpenMainView
                            // follows, and the online status is then set to true.
                            if (agentDetails.AgencyID.HasValue)
                            {
                                MessagingCenter.Send<object, Guid>(this, "AgencyId", agentDetails.AgencyID.Value);
                            }
                            MessagingCenter.Send<object>(this, "OpenMainView");

                            UpdateOnlineStatus(true);
                        }
                        return;
                    }
                    else if (response != null && !response.Success)
                    {
                        // The server rejected the login, so its own message is shown. The else
                        // branch below covers a null response, or a success without a token.
                        IsBusy = false;
                        if (!cancelToken.IsCancellationRequested)
                        {
                            await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, response.Message, AppResource.OkText);
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.RequestValidEmailAndPasswordMessage, AppResource.OkText);
                        LoginPassword = string.Empty;
                        // With the password now empty, the setter would store false anyway.
                        IsLoginButtonEnabled = false;
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the chain ends here and shows the ErrorMessage text
                    // rather than the exception's own message.
                    IsBusy = false;
                    await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, ErrorMessage, AppResource.OkText);
                }
                finally
                {
                    // Restored whether the chain returned early, failed or threw, so the next tap
                    // can try again.
                    canLogin = true;
                }
            }
        }

        private async void PopPage(object obj)
        {
            // Pops the top modal page, which pairs with the modal push in
            // NavigateToForgotPasswordPage.
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private void ShowPassword()
        {
            // Flipping IsPassword also refreshes TogglePasswordVisibilityText through its setter.
            IsPassword = !IsPassword;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns a closure rather than a bool, so each CanExecute query reads the current
        /// IsLoginButtonEnabled instead of the value at the time the command was created.
        /// </summary>
        private Func<bool> CanExecuteLoginButton()
        {
            return () =>
            {
                return IsLoginButtonEnabled;
            };
        }

        private Func<bool> CanExecuteForgotPasswordButton()
        {
            return () =>
            {
                return IsForgotPasswordButtonEnabled;
            };
        }

        private bool EmailValidation(string emailAddress)
        {
            string MatchEmailPattern =
            @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
            if (emailAddress != null && Regex.IsMatch(emailAddress, MatchEmailPattern, RegexOptions.IgnoreCase))

                return true;
            else
                return false;
        }

        /// <summary>
        /// Runs only for a non-empty email, so clearing the field leaves the previous flags in
        /// place. Trailing whitespace is trimmed before matching. The enabled flag depends on both
        /// invalid flags, so a password already marked invalid keeps the button off.
        /// </summary>
        public void LoginEmailValidation()
        {
            if (!string.IsNullOrEmpty(LoginEmail))
            {
                var isValidEmail = EmailValidation(LoginEmail.TrimEnd());
                IsLoginEmailInvalid = !isValidEmail;
                IsLoginButtonEnabled = ShouldEnableLoginButton();
            }
        }

        /// <summary>
        /// Eight characters is the minimum: "abc12345" passes, while "abc1234" (7 characters) sets
        /// IsLoginPasswordInvalid.
        /// </summary>
        public void LoginPasswordValidation()
        {
            if (!string.IsNullOrEmpty(LoginPassword))
            {
                var isValidPassword = LoginPassword.Length >= 8;
                IsLoginPasswordInvalid = !isValidPassword;
                IsLoginButtonEnabled = ShouldEnableLoginButton();
            }
        }

        /// <summary>
        /// Recomputes the enabled flag from both fields directly and leaves the invalid flags
        /// unchanged. Unlike LoginEmailValidation, it matches the email without trimming it.
        /// </summary>
        public void CheckLoginFormValidation()
        {
            if (!string.IsNullOrEmpty(LoginEmail) && !string.IsNullOrEmpty(LoginPassword))
            {
                var isValidEmail = EmailValidation(LoginEmail);
                var isValidPassword = LoginPassword.Length >= 8;
                IsLoginButtonEnabled = isValidEmail && isValidPassword;
            }
        }


        /// <summary>
        /// Sets both the invalid flag and the send-button flag from one regex check; an empty field
        /// changes nothing.
        /// </summary>
        public void ForgotPasswordEmailValidation()
        {
            if (!string.IsNullOrEmpty(ForgotPasswordEmail))
            {
                var isValidEmail = EmailValidation(ForgotPasswordEmail);
                IsForgotPasswordEmailInvalid = !isValidEmail;
                IsForgotPasswordButtonEnabled = isValidEmail;
            }
        }

        /// <summary>
        /// Updates only the send-button flag and leaves IsForgotPasswordEmailInvalid as it was.
        /// </summary>
        public void CheckForgotPasswordFormValidation()
        {
            if (!string.IsNullOrEmpty(ForgotPasswordEmail))
            {
                var isValidEmail = EmailValidation(ForgotPasswordEmail);
                IsForgotPasswordButtonEnabled = isValidEmail;
            }
        }

        /// <summary>
        /// True unless either invalid flag is set; empty fields are handled by the
        /// IsLoginButtonEnabled setter.
        /// </summary>
        private bool ShouldEnableLoginButton()
        {
            if (IsLoginEmailInvalid || IsLoginPasswordInvalid)
            {
                return false;
            }
            return true;
        }

        public void ClearEmailErrorMessage()
        {
            // Resets only the email flag; the button flag is not recomputed.
            IsLoginEmailInvalid = false;
        }

        public void ClearForgotPasswordEmailErrorMessage()
        {
            IsForgotPasswordEmailInvalid = false;
        }

        /// <summary>
        /// Sends the temporary password, then looks up the agent by the same email and marks its
        /// password temporary. If result.Data is true the modal page closes; if false, ErrorMessage
        /// is shown. The agent calls use whatever token TorrerioData currently holds. Each exit
        /// resets IsBusy itself.
        /// </summary>
        private async void SendForgotPasswordEmail()
        {
            if (canSendForgotPassword)
            {
                canSendForgotPassword = false;
                try
                {
                    IsBusy = true;
                    // This setter calls ChangeCanExecute, so ForgotPasswordSendCommand stays
                    // disabled until a validation method turns it back on.
                    IsForgotPasswordButtonEnabled = false;
                    CaptinClientXamarinForms captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                    var sendSuccess = await captinClient.SendTemporaryPassword(ForgotPasswordEmail, "Temporary Password");
                    if (sendSuccess)
                    {
                        var agentIdResult = await captinClient.GetAgentId(ForgotPasswordEmail, TorrerioData.AuthToken, cancelToken.Token);
                        if (!agentIdResult.Success)
                        {
                            if (!cancelToken.IsCancellationRequested)
                            {
                                await ShowPopup("Alert", agentIdResult.Message, "Ok");
                            }

                            IsBusy = false;
                            return;
                        }

                        var agentId = agentIdResult.Data;
                        var result = await captinClient.MarkAgentPasswordToTemporary(agentId, TorrerioData.AuthToken, cancelToken.Token, false);
                        if (!result.Success)
                        {
                            if (!cancelToken.IsCancellationRequested)
                            {
                                await ShowPopup("Alert", result.Message, "Ok");
                            }

                            IsBusy = false;
                            return;
                        }
                        else
                        {
                            IsBusy = false;
                            if (result.Data)
                            {
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                            }
                            else
                            {
                                await ShowPopup("Alert", ErrorMessage, "Ok");
                            }
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        //if message is commented out intentionally to maintain security of agent not available/registered in the system
                        await ShowPopup("Alert", AppResource.ValidEmailAlertMessage, "Ok");
                    }
                }
                catch (Exception e)
                {
                    IsBusy = false;
                    // Unlike the login flow, this shows the exception's own message.
                    await ShowPopup("Alert", e.Message, "Ok");
                }
                finally
                {
                    canSendForgotPassword = true;
                }
            }
        }
        #endregion
    }
}
