/*
 * Turns the agent on and off from the home page. Activation first saves an IsAgentActive flag in
 * the app's persisted properties and marks the view model active, then calls the server. If the
 * call fails, it rolls both back and shows the server's message. On success it makes sure a
 * SignalR hub connection exists, joins the hub under the agent id, and enables the comment button.
 * Deactivation calls the server first and only clears the saved flag on success.
 */
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Models.ActivityLog;
using System;
using System.Threading;
using System.Threading.Tasks;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using GarviTec.ViewModels;
using Microsoft.AspNetCore.SignalR.Client;
using ZaltaTo.TORRERIO;
using TORRERIO.Core.ViewModels;

namespace TORRERIO.Core.Views
{
    public partial class HomeTabbedView : ContentPage
    {
        /// <summary>
        /// Handler for the hub's Reconnected event that rejoins the hub with the agent id; it is
        /// built once and the same delegate is reused by later activations.
        /// </summary>
        private Func<string, Task> reconnectedHandler;

        private async void ActivateAgent(HomeTabbedViewModel homeViewModel, CaptinClientXamarinForms captinClient, CancellationTokenSource cancellationToken)
        {
            await Task.Delay(100);
            // The flag and view model are set before the server answers, so a failed call must
            // undo both, as the branch below does.
            Application.Current.Properties["IsAgentActive"] = true;
            await Application.Current.SavePropertiesAsync();
            homeViewModel.IsActive = true;
            var result = await captinClient.ActivateAgentAsync(App.AgentId, App.AuthToken, cancellationToken.Token);
            if (!result.Success)
            {
                homeViewModel.IsActive = false;
                Application.Current.Properties["IsAgentActive"] = false;
                await Application.Current.SavePropertiesAsync();
                MessagingCenter.Send<object, bool>(this, "CanShowFeatures", false);
                await BaseViewModel.ShowPopup("Alert", result.Message, "Ok");
            }
            else
            {
                // A new hub connection is made when the manager, its connection or the connection
                // id is missing.
                if (captinClient.connectionManager == null || captinClient.connectionManager.Connection == null || captinClient.connectionManager.Connection.ConnectionId == null)
                {
                    await captinClient.ConnectHub();
                    // A connection that ConnectHub leaves null gets no reconnect handler and no
                    // join.
                    if (captinClient.connectionManager.Connection != null)
                    {
                        HubConnection connection = captinClient.connectionManager.Connection;
                        if (reconnectedHandler == null)
                        {
                            reconnectedHandler = async (string error) =>
                            {
                                await captinClient.JoinHub(App.AgentId.ToString());
                            };
                        }
                        connection.Reconnected += reconnectedHandler;
                        // The join happens right away only when the connection is already in the
                        // Connected state.
                        if (captinClient.connectionManager.Connection.State == HubConnectionState.Connected)
                        {
                            await captinClient.JoinHub(App.AgentId.ToString());
                        }
                    }
                }
                else if (captinClient.connectionManager != null && captinClient.connectionManager.Connection != null && captinClient.connectionManager.Connection.ConnectionId != null && captinClient.connectionManager.Connection.State == HubConnectionState.Connected)
                {
                    // An existing live connection is only rejoined; no reconnect handler is
                    // attached on this path.
                    await captinClient.JoinHub(App.AgentId.ToString());
                }
                commentICButton.IsEnabled = true;
                App.UpdateAgentLocation(null);
                homeViewModel.IsActive = true;
            }
        }

        /// <summary>
        /// args must hold at least two entries, since args[1] is sent to the server.
        /// </summary>
        private async void DeactivateAgent(HomeTabbedViewModel homeViewModel, string[] args, CaptinClientXamarinForms captinClient, CancellationTokenSource cancellationToken)
        {
            var result = await captinClient.DeactivateAgentAsync(App.AgentId, args[1], App.AuthToken, cancellationToken.Token);
            if (!result.Success)
            {
                // On failure the view model is set back to active and the saved flag is left
                // unchanged.
                homeViewModel.IsActive = true;
                await BaseViewModel.ShowPopup("Alert", result.Message, "Ok");
            }
            else
            {
                Application.Current.Properties["IsAgentActive"] = false;
                await Application.Current.SavePropertiesAsync();
                commentICButton.IsEnabled = false;
            }
        }
    }
}
