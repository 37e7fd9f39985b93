/*
 * Serves as the base class for the app's view models: it raises property-change notifications for
 * data binding and loads the agent's permissions from the dependency container when constructed.
 * Its static helpers hold shared session work that pages call directly. They show localized
 * alerts, look up the active incident and join the realtime hub, report online status, check
 * whether the agent is active, handle device permission prompts and upload files through
 * KeyVaultManager. These helpers share state through TorrerioData (auth token, agent and incident
 * ids) and Application.Current.Properties. They signal sign-out and token or incident changes to
 * the rest of the app through MessagingCenter messages.
 */
using GarviTec.Helper;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Utility;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Infrastructure.Helper;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Application = Xamarin.Forms.Application;

namespace GarviTec.ViewModels
{
    /// <summary>
    /// Preserve with AllMembers keeps every member through the Xamarin linker, so members reached
    /// only through bindings or reflection are not stripped.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class BaseViewModel : INotifyPropertyChanged
    {
        #region Constants
        /// <summary>
        /// These static fields hold the text AppResource returned when the class was first
        /// initialized; they are public and not readonly, so any code can reassign them for all
        /// view models.
        /// </summary>
        public static string ErrorMessage = AppResource.ErrorMessage;
        public static string KeyNotFoundMessage = AppResource.KeyNotFoundMessage;
        public static string NullErrorMessage = AppResource.ValueCannotBeNullMessage;
        public static string MessagePageDeniedErrorMessage = AppResource.NoAccessToViewMessage;
        public static string ChatPageDeniedErrorMessage = AppResource.NoAccessToViewChatMessage;
        public static string GroupChatPageDeniedErrorMessage = AppResource.NoAccessToViewGroupChatMessage;
        public static string LeadDeniedErrorMessage = AppResource.NoAccessToViewLeadMessage;
        public static string TeamDeniedErrorMessage = AppResource.NoAccessToViewTeamMessage;
        public static string AudioUploadError = AppResource.AzureAudioUploadErrorMessage;
        public static string LocationErrorMessage = AppResource.LocationDeniedMessage;
        #endregion

        #region Fields
        ZaltaTo.Captin.Models.Agency.AgentPermissions permissions;
        bool isBusy = false;
        string title = string.Empty;
        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets AgentPermissions.
        /// </summary>
        public ZaltaTo.Captin.Models.Agency.AgentPermissions Permissions
        {
            get => permissions;
            // Unlike IsBusy and Title, this setter raises PropertyChanged on every assignment,
            // even when the same object is assigned again.
            set
            {
                permissions = value;
                OnPropertyChanged("Permissions");
            }
        }

        /// <summary>
        /// Gets and sets status of the request.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            // Goes through SetProperty, so bindings are notified only when the value actually
            // changes.
            set => SetProperty(ref isBusy, value);
        }

        /// <summary>
        /// Gets and sets title of the view.
        /// </summary>
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Parameterless constructor of BaseViewModel class.
        /// </summary>
        public BaseViewModel()
        {
            // Runs on every view model construction, so each instance picks up the permissions
            // registered at that moment; if the container is not built yet, Permissions stays
            // null.
            SetAppPermissions();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets user permissions.
        /// </summary>
        public void SetAppPermissions()
        {
            if (GarviTec.DependencyInjection.Bootstrap.container != null)
            {
                // Resolves the registered AppPermission instance and copies its Permissions into
                // this view model, which raises PropertyChanged for "Permissions".
                AppPermission permission = GarviTec.DependencyInjection.Bootstrap.container.GetService(typeof(AppPermission)) as AppPermission;

                this.Permissions = permission.Permissions;
            }
        }

        /// <summary>
        /// Shows alert popup.
        /// </summary>
        public static async Task ShowPopup(string title, string message, string buttonText = "OK")
        {
            // An empty or whitespace message is replaced so the popup never shows as blank.
            if (string.IsNullOrWhiteSpace(message))
            {
                message = "Message is null in ShowPopup";
            }

            // Known English titles are matched case-insensitively and swapped for their localized
            // resource text, e.g. "Alert" lowercases to "alert" and becomes AppResource.AlertText;
            // any other title is shown as given.
            if (title.ToLower().Equals("alert"))
            {
                title = AppResource.AlertText;
            }
            else if (title.ToLower().Equals("location denied"))
            {
                title = AppResource.LocationDeniedText;
            }
            else if (title.ToLower().Equals("success"))
            {
                title = AppResource.SuccessText;
            }
            else if (title.ToLower().Equals("error"))
            {
                title = AppResource.ErrorText;
            }
            else if (title.ToLower().Equals("failed"))
            {
                title = AppResource.FailedText;
            }
            else if (title.ToLower().Equals("not supported"))
            {
                title = AppResource.NotSupportedText;
            }
            else if (title.ToLower().Equals("notes"))
            {
                title = AppResource.NotesTitleText;
            }

            // "OK", "Ok" and "ok" all lowercase to "ok" and become the localized OkText; other
            // button texts pass through unchanged.
            if (buttonText.ToLower().Equals("ok"))
            {
                buttonText = AppResource.OkText;
            }

            // The no-internet server message is dropped silently, so the user sees no popup for
            // it.
            if (message.Equals(ServerMessage.NoInternetConnectionMessage))
            {
                return;
            }
            else if (message.Equals(ServerMessage.TokenExpiredMessage) && !string.IsNullOrEmpty(TorrerioData.AuthToken))
            {
                TorrerioData.AuthToken = null;
                await Application.Current.MainPage.DisplayAlert(title, message, buttonText);
                // After the alert closes, subscribers are told the token is now null and then
                // asked to sign out, in that order.
                MessagingCenter.Send<object, string>(Application.Current, "AuthToken", (string)null);
                MessagingCenter.Send<object>(Application.Current, "Signout");
            }
            else if (!string.IsNullOrEmpty(TorrerioData.AuthToken)
                || (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as Views.LoginPage) != null)
            {
                await Helper.AlertHelper.ShowAlert(Application.Current.MainPage, title, message, buttonText);
            }
        }

        /// <summary>
        /// Gets Incident Id.
        /// </summary>
        /// <returns>Task</returns>
        public static async Task GetActiveIncident()
        {
            try
            {
                // Reading a missing "AgentId" key throws, which lands in the catch block below and
                // leads to sign-out.
                var id = Application.Current.Properties["AgentId"];
                TorrerioData.AgentId = new Guid(id.ToString());

                CaptinClientXamarinForms captinClient = GarviTec.DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;

                var incidentResult = await captinClient.GetIncidentId(id.ToString(), TorrerioData.AuthToken, new CancellationTokenSource().Token);

                if (incidentResult != null && incidentResult.Success)
                {
                    // The incident id is stored in TorrerioData and broadcast under "IncidentId"
                    // so subscribed pages can react.
                    TorrerioData.IncidentId = incidentResult.Data;
                    MessagingCenter.Send<object, Guid>(Application.Current, "IncidentId", TorrerioData.IncidentId);
                }
                else if (!incidentResult.Success)
                {
                    await ShowPopup("Alert", incidentResult.Message, "Ok");
                }

                // When there is no manager, connection or connection id, the hub is connected
                // first. The agent then joins the hub now if the connection is up, and again on
                // each reconnect.
                if ((captinClient.connectionManager == null || captinClient.connectionManager.Connection == null || captinClient.connectionManager.Connection.ConnectionId == null))
                {
                    await captinClient.ConnectHub();

                    if (captinClient.connectionManager.Connection != null)
                    {
                        // The handler rejoins with the current TorrerioData.AgentId on every
                        // reconnect; it is added each time this branch runs.
                        captinClient.connectionManager.Connection.Reconnected += async error =>
                        {
                            await captinClient.JoinHub(TorrerioData.AgentId.ToString());
                        };

                        if (captinClient.connectionManager.Connection.State == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                        {
                            await captinClient.JoinHub(TorrerioData.AgentId.ToString());
                        }
                    }
                }
                else if (captinClient.connectionManager != null &&
                    captinClient.connectionManager.Connection != null &&
                    captinClient.connectionManager.Connection.ConnectionId != null &&
                    captinClient.connectionManager.Connection.State == Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                {
                    await captinClient.JoinHub(TorrerioData.AgentId.ToString());
                }
            }
            catch (Exception ex)
            {
                // A missing "AgentId" shows the key-not-found text; any other failure shows the
                // generic error text.
                await ShowPopup("Alert", (!Application.Current.Properties.ContainsKey("AgentId") ? KeyNotFoundMessage : ErrorMessage), "OK");

                // Only a missing agent id clears the token and signs out; other exceptions leave
                // the session in place.
                if (!Application.Current.Properties.ContainsKey("AgentId"))
                {
                    TorrerioData.AuthToken = null;
                    MessagingCenter.Send<object>(Application.Current, "Signout");
                }
            }
        }

        /// <summary>
        /// Updates online status of officer.
        /// </summary>
        /// <returns>Task</returns>
        public static async void UpdateOnlineStatus(bool isOnline)
        {
            try
            {

                // Needs both a token and a non-empty agent id, since new Guid() is Guid.Empty.
                if (!string.IsNullOrEmpty(TorrerioData.AuthToken) && TorrerioData.AgentId != new Guid())
                {
                    CaptinClientXamarinForms captinClient = GarviTec.DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;

                    if (captinClient != null)
                    {
                        var apiResult = await captinClient.UpdateOnlineStatus(TorrerioData.AgentId, isOnline, TorrerioData.AuthToken, new CancellationTokenSource().Token);

                        if (!apiResult.Success)
                        {
                            await ShowPopup("Alert", apiResult.Message, "Ok");
                        }
                    }
                }
                else
                {
                    // The token check comes first, so with both missing the user sees the
                    // empty-token message. Either way the session is cleared and sign-out is
                    // requested.
                    await ShowPopup("Alert", string.IsNullOrEmpty(TorrerioData.AuthToken) ? AppResource.AuthTokenEmptyMessage : AppResource.UserIdNotAvailableMessage, "OK");
                    TorrerioData.AuthToken = null;
                    MessagingCenter.Send<object>(Application.Current, "Signout");
                }

            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Method to check officer's active status.
        /// </summary>
        /// <returns></returns>
        public static async Task CheckOfficerActiveStatus()
        {
            try
            {
                // Without a token or a stored "AgentId" the method returns without doing anything
                // or showing any message.
                if (!string.IsNullOrEmpty(TorrerioData.AuthToken) && Application.Current.Properties.ContainsKey("AgentId"))
                {
                    TorrerioData.AgentId = new Guid(Application.Current.Properties["AgentId"].ToString());

                    CaptinClientXamarinForms captinClient = GarviTec.DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;

                    var apiResult = await captinClient.CheckAgentActiveStatus(TorrerioData.AgentId, TorrerioData.AuthToken, new CancellationTokenSource().Token);

                    // Only a successful reply reporting the agent as inactive is persisted; an
                    // active reply does not write "IsAgentActive" back to true.
                    if (apiResult.Success && apiResult.Data == false)
                    {
                        Application.Current.Properties["IsAgentActive"] = false;
                        // SavePropertiesAsync writes the change to storage so it survives an app
                        // restart.
                        await Application.Current.SavePropertiesAsync();
                    }

                    // The agent is marked online after the active check, whatever that check
                    // returned.
                    var updateResult = await captinClient.UpdateOnlineStatus(TorrerioData.AgentId, true, TorrerioData.AuthToken, new CancellationTokenSource().Token);

                    if (!updateResult.Success)
                    {
                        await ShowPopup("Alert", updateResult.Message, "Ok");
                    }
                }

            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Check permission status and request permission if not granted.
        /// </summary>
        /// <param name="permission">Permission: default unknown</param>
        /// <param name="isCheckPermissionStatusOnly">Whether to check permission status only or check and request</param>
        /// <returns>PermissionStatus</returns>
        public async static Task<PermissionStatus> RequestandCheckPermission(Permission permission = Permission.Unknown, bool isCheckPermissionStatusOnly = false)
        {
            // Unknown, or any permission not listed in the switch, returns Unknown without
            // prompting the user.
            PermissionStatus status = PermissionStatus.Unknown;

            switch (permission)
            {
                case Permission.Camera:
                    // When a request is made, the status is read again afterwards, so the returned
                    // value reflects the user's answer rather than the state before the prompt.
                    if (!isCheckPermissionStatusOnly)
                    {
                        await CrossPermissions.Current.RequestPermissionAsync<CameraPermission>();
                    }
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<CameraPermission>();
                    break;

                case Permission.Location:
                    if (!isCheckPermissionStatusOnly)
                    {
                        await CrossPermissions.Current.RequestPermissionAsync<LocationPermission>();
                    }
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<LocationPermission>();
                    break;

                case Permission.Microphone:
                    if (!isCheckPermissionStatusOnly)
                    {
                        await CrossPermissions.Current.RequestPermissionAsync<MicrophonePermission>();
                    }
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<MicrophonePermission>();
                    break;

                case Permission.Photos:
                    if (!isCheckPermissionStatusOnly)
                    {
                        await CrossPermissions.Current.RequestPermissionAsync<PhotosPermission>();
                    }
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<PhotosPermission>();
                    break;

                case Permission.Storage:
                    if (!isCheckPermissionStatusOnly)
                    {
                        await CrossPermissions.Current.RequestPermissionAsync<StoragePermission>();
                    }
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync<StoragePermission>();
                    break;
            }

            return status;
        }

        /// <summary>
        /// Uploads file in Azure Blob.
        /// </summary>
        /// <param name="azureOperationHelper">Files to upload</param>
        /// <param name="isDataArray">File is to upload or data array</param>
        /// <returns>Task</returns>
        public static async Task<string> UploadFileInAzure(AzureOperationHelper azureOperationHelper, bool isDataArray = false)
        {
            string mediaURIAndSasToken;
            // On UWP the UploadFileFromUWP path is used and isDataArray is ignored; other
            // platforms pass the flag through to UploadFile.
            if (Device.RuntimePlatform != "UWP")
            {
                mediaURIAndSasToken = await KeyVaultManager.UploadFile(azureOperationHelper, isDataArray);
            }
            else
            {
                mediaURIAndSasToken = await KeyVaultManager.UploadFileFromUWP(azureOperationHelper);
            }

            // Returns the string produced by KeyVaultManager unchanged.
            return mediaURIAndSasToken;
        }

        /// <summary>
        /// Stores the value and notifies only on change. When called from a property setter,
        /// CallerMemberName fills propertyName, e.g. setting IsBusy sends "IsBusy".
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
           [CallerMemberName] string propertyName = "",
           Action onChanged = null)
        {
            // Uses the type's default equality comparer, so an equal value returns false with no
            // callback and no event.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // The optional callback runs after the new value is stored and before PropertyChanged
            // is raised, so handlers of either see the updated field.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #endregion
    }
}
