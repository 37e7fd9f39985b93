/*
 * View model for a password reset screen. Two bound password fields are validated on request, and
 * the resulting mismatch flag drives whether the submit button is enabled. Submitting checks
 * character classes, asks the client to reset the password and clear the default-password marker,
 * then trims the app properties and returns to the login page. CheckIfPasswordsSame has to be
 * called after the fields change before submit can become enabled, because nothing else in the
 * class sets the mismatch flag to false.
 */
using GarviTec.DependencyInjection;
using GarviTec.DTO;
using GarviTec.Views;
using GarviTec.Views.AgentManagement;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ResetPasswordViewModel : BaseViewModel
    {
        #region Private Members
        private string newPassword;
        private string reEnterNewPassword;
        /// <summary>
        /// Re-entry guard for ChangePassword: it is cleared when a submit starts and restored in
        /// the finally block, so a second tap during the awaits does nothing.
        /// </summary>
        private bool canResetPassword = true;
        private string errorMessage;
        private bool isNewPasswordsNotMatching;
        private bool isSubmitPasswordButtonEnabled;
        /// <summary>
        /// Its token is passed to MarkAgentPasswordToDefault and checked before showing that call's
        /// failure popup.
        /// </summary>
        private CancellationTokenSource cancelToken;
        #endregion


        #region Properties
        /// <summary>Gets or Sets SubmitNewPasswordCommand.</summary>
        public ICommand SubmitNewPasswordCommand { get; set; }
        #endregion

        #region Constructor
        public ResetPasswordViewModel()
        {
            cancelToken = new CancellationTokenSource();
            // The can-execute delegate reads IsSubmitPasswordButtonEnabled each time the command
            // evaluates it.
            SubmitNewPasswordCommand = new Command(ChangePassword, CanExecuteSubmitNewPassword());
            IsSubmitPasswordButtonEnabled = false;
        }
        #endregion

        #region Public Methods
        /// <summary>Gets or Sets NewPassword.</summary>
        public string NewPassword
        {
            get => newPassword;
            set
            {
                newPassword = value;
                OnPropertyChanged("NewPassword");
            }
        }

        /// <summary>Gets or Sets ReEnterNewPassword.</summary>
        public string ReEnterNewPassword
        {
            get => reEnterNewPassword;
            set
            {
                reEnterNewPassword = value;
                OnPropertyChanged("ReEnterNewPassword");
            }
        }

        /// <summary>Gets or Sets IsNewPasswordsNotMatching.</summary>
        public bool IsNewPasswordsNotMatching
        {
            get => isNewPasswordsNotMatching;
            set
            {
                isNewPasswordsNotMatching = value;
                // Passing false only requests enabling; the IsSubmitPasswordButtonEnabled setter
                // still requires equal, non-empty fields.
                if (IsNewPasswordsNotMatching == true)
                {
                    IsSubmitPasswordButtonEnabled = false;
                }
                else
                {
                    IsSubmitPasswordButtonEnabled = true;
                }

                OnPropertyChanged("IsNewPasswordsNotMatching");
            }
        }

        /// <summary>Gets or Sets IsSubmitPasswordButtonEnabled.</summary>
        public bool IsSubmitPasswordButtonEnabled
        {
            get => isSubmitPasswordButtonEnabled;
            set
            {
                // For example, value true with "Abc12345!" and "Abc12345" stores false, because
                // CanEnableSubmitButton fails.
                isSubmitPasswordButtonEnabled = value && CanEnableSubmitButton();
                OnPropertyChanged("IsSubmitPasswordButtonEnabled");
            }
        }

        /// <summary>Gets or Sets ErrorMessage.</summary>
        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Setting permission to execute command
        /// </summary>
        private Func<bool> CanExecuteSubmitNewPassword()
        {
            return () => IsSubmitPasswordButtonEnabled;
        }

        /// <summary>
        /// Checks run in order: length first, then equality. A null or empty NewPassword changes
        /// nothing, so the previous flag and message stay. On success ErrorMessage is not cleared.
        /// </summary>
        public void CheckIfPasswordsSame()
        {
            string errorMessagePswdNotMatch = "The passwords do not match.";
            string errorMessagePswdLength = "The password must be of 8 characters length and more.";
            if (!string.IsNullOrEmpty(NewPassword))
            {
                // For example, "Ab1!" (4 characters) sets the length message even if both fields
                // match.
                if (NewPassword.Length >= 8)
                {
                    // string.Equals is an ordinal, case-sensitive comparison, so "abc" and "ABC"
                    // count as different.
                    if (string.Equals(NewPassword, ReEnterNewPassword))
                    {
                        IsNewPasswordsNotMatching = false;
                    }
                    else
                    {
                        IsNewPasswordsNotMatching = true;
                        ErrorMessage = errorMessagePswdNotMatch;
                    }
                }
                else
                {
                    IsNewPasswordsNotMatching = true;
                    ErrorMessage = errorMessagePswdLength;
                }
            }
        }
        private bool CanEnableSubmitButton()
        {
            // Equality alone would accept two nulls or two empty strings, hence the extra
            // non-empty checks.
            if (string.Equals(NewPassword, ReEnterNewPassword) && !string.IsNullOrEmpty(newPassword) && !string.IsNullOrEmpty(ReEnterNewPassword))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Private Methods        

        /// <summary>
        /// Method to reset the password and return to the login page
        /// </summary>
        private async void ChangePassword()
        {
            if (canResetPassword)
            {
                canResetPassword = false;
                try
                {
                    // Rules apply in order and the first failure wins. For example, "abcdefg1!"
                    // fails on uppercase. Each early return still runs finally, which re-opens the
                    // guard.
                    if(!NewPassword.Any(char.IsUpper))
                    {
                        IsNewPasswordsNotMatching = true;
                        ErrorMessage = "Password must have at least one uppercase";
                        return;
                    } 
                    else if(!NewPassword.Any(char.IsNumber))
                    {
                        IsNewPasswordsNotMatching = true;
                        ErrorMessage = "Password must have at least one number";
                        return;
                    }
                    else if(NewPassword.All(char.IsLetterOrDigit))
                    {
                        IsNewPasswordsNotMatching = true;
                        ErrorMessage = "Password must have at least one special character";
                        return;
                    }
                    this.IsBusy = true;
                    var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                    // A missing key or a malformed id string throws, which lands in the catch
                    // block before any server call.
                    string agentEmail = Application.Current.Properties["AgentEmail"].ToString();
                    string id = Application.Current.Properties["AgentId"].ToString();
                    Guid agentId = new Guid(id);
                    var result = await captinClient.ResetAgentPassword(agentEmail, NewPassword);
                    // A false result shows the current ErrorMessage, which holds whatever the last
                    // validation left there.
                    if (result)
                    {
                        // The reset already succeeded at this point. A failure here only shows the
                        // server message, and only if cancellation was not requested.
                        ApiResult<bool> agent = await captinClient.MarkAgentPasswordToDefault(agentId, TorrerioData.AuthToken, this.cancelToken.Token);
                        if (agent.Data)
                        {
                            this.IsBusy = false;
                        }
                        else
                        {
                            this.IsBusy = false;
                            if (!this.cancelToken.IsCancellationRequested)
                                await ShowPopup("Alert", agent.Message, "Ok");
                        }
                    }
                    else
                    {
                        this.IsBusy = false;
                        await ShowPopup("Alert", ErrorMessage, "Ok");
                    }
                    // Every path that does not throw reaches this point, including a failed reset.
                    // The user is sent back to login either way.
                    var serverName = Application.Current.Properties["BaseURL"];
                    // Clear drops AgentId and all other entries. Email and base URL are read first
                    // so they can be restored for the login page.
                    Application.Current.Properties.Clear();
                    Application.Current.Properties["AgentEmail"] = agentEmail;
                    Application.Current.Properties["BaseURL"] = serverName;
                    Application.Current.MainPage = new LoginPage();
                }
                catch (Exception ex)
                {
                    // Exceptions skip the navigation, so the user stays on this page with the
                    // message shown.
                    this.IsBusy = false;
                    await ShowPopup("Alert", ex.Message, "Ok");
                }
                finally
                {
                    canResetPassword = true;
                }
            }
        }

        #endregion

    }
}
