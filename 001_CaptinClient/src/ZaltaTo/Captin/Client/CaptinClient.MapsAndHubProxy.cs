using Microsoft.AspNetCore.SignalR.Client;
using ZaltaTo.Captin.Messages;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using ZaltaTo.Captin.Client.Services;
using ZaltaTo.Captin.Client.Services.Repository;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Client.Services.Response;
using System.IO;
using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using ZaltaTo.Captin.Client.Services.Interface;
using ZaltaTo.Captin.Models.Resources;
using Microsoft.AspNetCore.Http.Connections;
using ZaltaTo.Captin.Models.AnnotatedMap;
using ZaltaTo.Captin.Models.GridMap;
using ZaltaTo.Captin.Models.CustomMapTabs;

namespace ZaltaTo.Captin.Client
{
    public partial class CaptinClient : BaseRepository, ICaptinClient, IHubClient
    {
        #region Web API Calls

        /// <summary>
        /// Get configuration template by Identifier
        /// </summary>
        /// <param name="templateId">template Identifier</param>
        /// <returns></returns>
        public async Task<ApiResult<Models.Configuration.ConfigurationTemplate>> GetCongigurationTemplateById(Guid templateId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            // Dictionary.Add throws on a duplicate key, so each query parameter name may be added
            // only once.
            parameter.Add("templateId", templateId.ToString());
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetTemplateById);
            RequestURI = GetQueryStringUrl(parameter, RequestURI);
            // The caller's auth token and cancellation token are passed straight to the repository
            // without any check here.
            return await httpRepository.GetAsync<Models.Configuration.ConfigurationTemplate>(RequestURI, authToken, token);
        }

        /// <summary>
        /// Get agencies
        /// </summary>
        /// <param name="agencyId">existing agencyId</param>
        /// <param name="authToken">validtoken</param>
        /// <param name="token">CancellationTokenSource</param>
        /// <returns></returns>
        public async Task<ApiResult<List<Models.Agency.Agency>>> GetCooperativeAgencies(Guid agencyId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            // The agency id is sent as a standard hyphenated Guid string.
            parameter.Add("agencyId", agencyId.ToString());
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetCooperativeAgencies);
            RequestURI = GetQueryStringUrl(parameter, RequestURI);
            return await httpRepository.GetAsync<List<Models.Agency.Agency>>(RequestURI, authToken, token);
        }
        /// <summary>
        /// Creates or Updates the Welfar Notification.
        /// </summary>
        /// <param name="officerWelfareCheck">officer Welfare Check model</param>
        /// <param name="IntervalTime">interval between checks</param>
        /// <param name="isUpdate">flag to indicate update</param>
        /// <param name="editorId">identifier of the editor</param>
        /// <param name="authToken">token for authorization</param>
        /// <returns>api result</returns>
        public async Task<ApiResult<List<Models.OfficerWelfareCheck.OfficerWelfareCheck>>> CreateOfficerWelfareCheck(OfficerWelfareCheck officerWelfareCheck, TimeSpan? IntervalTime, bool isUpdate, Guid? editorId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            // Nullable ToString yields an empty string when there is no value, so a null interval
            // or editor id is still sent as a key with no value. A 15 minute interval is sent as
            // "00:15:00", and isUpdate is sent as "True" or "False".
            parameter.Add("intervalTime", IntervalTime.ToString());
            parameter.Add("isUpdate", isUpdate.ToString());
            parameter.Add("editorId", editorId.ToString());
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CreateOfficerWelfareCheck);
            RequestURI = GetQueryStringUrl(parameter, RequestURI);
            // The response is read as a list, so one create or update can return several welfare
            // check records.
            return await httpRepository.PostAsync<List<OfficerWelfareCheck>>(RequestURI, officerWelfareCheck, authToken, token);
        }

        /// <summary>
        /// Creates or Updates the immediate Welfar Notification.
        /// </summary>
        /// <param name="officerWelfareCheck">officer Welfare Check model</param>
        /// <param name="authToken">token for authorization</param>
        /// <returns>api result</returns>
        public async Task<ApiResult<List<Models.OfficerWelfareCheck.OfficerWelfareCheck>>> SendOfficerWelfareCheckAsImmediate(OfficerWelfareCheck officerWelfareCheck, string authToken, CancellationToken token)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            // No query parameters are added; the welfare check travels entirely in the POST body.
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.SendWelfareCheckAsImmediate);
            RequestURI = GetQueryStringUrl(parameter, RequestURI);
            return await httpRepository.PostAsync<List<OfficerWelfareCheck>>(RequestURI, officerWelfareCheck, authToken, token);
        }

        /// <summary>
        /// Deletes the Officer Welfare Check Repeat Status.
        /// </summary>
        /// <param name="incidentId">incident identifier</param>
        /// <returns>Returns API result</returns>
        public async Task<ApiResult<bool>> DeleteOfficerWelfareCheck(Guid incidentId, string authToken, CancellationToken token)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter.Add("incidentId", incidentId.ToString());
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.DeleteOfficerWelfareCheckStatus);
            RequestURI = GetQueryStringUrl(parameter, RequestURI);
            // Deletion is keyed only by incident id, so every repeat status for that incident goes
            // through this one call.
            return await httpRepository.DeleteAsync<bool>(RequestURI, authToken, token);
        }

        /// <summary>
        /// Save Polygon details
        /// </summary>
        /// <param name="annotatedMap">annotatedMap PolygonDetailsViewModel CoordinatesModel object</param>
        /// <param name="authToken">token for validation</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns></returns>
        public async Task<ApiResult<AnnotatedMap>> SavePolygonDetails(AnnotatedMap annotatedMap, string authToken, CancellationToken cancellationToken)
        {
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.SavePolygon);
            // Success is decided only by whether Data came back; any non-null Data is reported as
            // saved, and a null Data is always marked Cancelled with the message "failed",
            // overwriting whatever message the repository set.
            ApiResult<AnnotatedMap> result = await httpRepository.PostAsync<AnnotatedMap>(RequestURI, annotatedMap, authToken, cancellationToken);
            if (result.Data != null)
            {
                result.Success = true;
                result.Message = "Details Saved";
            }
            else
            {
                result.Cancelled = true;
                result.Message = "failed";
            }

            return result;
        }

        /// <summary>
        /// SaveGridDetails
        /// </summary>
        /// <param name="gridMap">grid map details</param>
        /// <param name="authToken">validtoken</param>
        /// <param name="cancellationToken">CancellationTokenSource</param>
        /// <returns></returns>
        public async Task<ApiResult<GridMapDetails>> SaveGridDetails(GridMapDetails gridMap, string authToken, CancellationToken cancellationToken)
        {
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.SaveGridMapDetails);
            // The same rule as the polygon save applies here: non-null Data means success, and
            // null Data is reported as Cancelled with "failed" whatever the underlying cause.
            ApiResult<GridMapDetails> result = await httpRepository.PostAsync<GridMapDetails>(RequestURI, gridMap, authToken, cancellationToken);
            if (result.Data != null)
            {
                result.Success = true;
                result.Message = "Grid Details Saved";
            }
            else
            {
                result.Cancelled = true;
                result.Message = "failed";
            }

            return result;
        }

        /// <summary>
        /// Get number of annotated map sub tabs
        /// </summary>
        /// <param name="incidentId">incidentId</param>
        /// <param name="agentId">agentId</param>
        /// <param name="mapType">mapType</param>
        /// <param name="authToken">validtoken</param>
        /// <param name="cancellationToken">CancellationTokenSource</param>
        /// <returns></returns>
        public async Task<ApiResult<CustomMapTabsDetails>> GetNumberOfSubTabAnnotatedMap(Guid incidentId, Guid agentId, string mapType, string authToken, CancellationToken cancellationToken)
        {
            // mapType is passed through unchanged, so a null value goes into the dictionary as a
            // null value rather than an empty one.
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter.Add("incidentId", incidentId.ToString());
            parameter.Add("agentId", agentId.ToString());
            parameter.Add("mapType", mapType);
            // The annotated and grid sub tab counts share this endpoint, so mapType must carry the
            // distinction.
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetMapCount);
            RequestURI = GetQueryStringUrl(parameter, RequestURI);
            return await httpRepository.GetAsync<CustomMapTabsDetails>(RequestURI, authToken, cancellationToken);
        }

        /// <summary>
        /// Get All details in AnnotatedMap
        /// </summary>
        /// <param name="id">mapId</param>
        /// <param name="authToken">validtoken</param>
        /// <param name="cancellationToken">CancellationTokenSource</param>
        /// <returns></returns>
        public async Task<ApiResult<AnnotatedMap>> GetAnnotatedMapDetailsForSubTab(string id, string authToken, CancellationToken cancellationToken)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            // The query key is "mapID" with that exact casing, while the other endpoints use
            // agencyId or incidentId style names.
            parameter.Add("mapID", id);
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetAnnotatedMapDetailsForSubTab);
            RequestURI = GetQueryStringUrl(parameter, RequestURI);
            return await httpRepository.GetAsync<AnnotatedMap>(RequestURI, authToken, cancellationToken);
        }

        /// <summary>
        /// Get number of grid map sub tabs
        /// </summary>
        /// <param name="incidentId">incidentId</param>
        /// <param name="agentId">agentId</param>
        /// <param name="mapType">mapType</param>
        /// <param name="authToken">validtoken</param>
        /// <param name="cancellationToken">CancellationTokenSource</param>
        /// <returns></returns>
        public async Task<ApiResult<CustomMapTabsDetails>> GetNumberOfSubTabGridMap(Guid incidentId, Guid agentId, string mapType, string authToken, CancellationToken cancellationToken)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter.Add("incidentId", incidentId.ToString());
            parameter.Add("agentId", agentId.ToString());
            parameter.Add("mapType", mapType);
            // This uses the same GetMapCount endpoint as the annotated map count, and only the
            // mapType value tells the server which kind of map to count.
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetMapCount);
            RequestURI = GetQueryStringUrl(parameter, RequestURI);
            return await httpRepository.GetAsync<CustomMapTabsDetails>(RequestURI, authToken, cancellationToken);
        }

        /// <summary>
        /// Get All details in Grid Map
        /// </summary>
        /// <param name="id">mapId</param>
        /// <param name="authToken">validtoken</param>
        /// <param name="cancellationToken">CancellationTokenSource</param>
        /// <returns></returns>
        public async Task<ApiResult<GridMapDetails>> GetGridMapDetailsForSubTab(string id, string authToken, CancellationToken cancellationToken)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            // This uses the same "mapID" key as the annotated map lookup, but sends it to the grid
            // map endpoint.
            parameter.Add("mapID", id);
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetGridMapDetailsForSubTab);
            RequestURI = GetQueryStringUrl(parameter, RequestURI);
            return await httpRepository.GetAsync<GridMapDetails>(RequestURI, authToken, cancellationToken);
        }

        /// <summary>
        /// Get All details crime scene map
        /// </summary>
        /// <param name="agentId">agentId</param>
        /// <param name="incidentId">incidentId</param>
        /// <param name="authToken">validtoken</param>
        /// <param name="cancellationToken">CancellationTokenSource</param>
        /// <returns></returns>
        public async Task<ApiResult<AnnotatedMap>> GetCrimeSceneMapDetails(Guid agentId, Guid incidentId, string authToken, CancellationToken cancellationToken)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            // Both ids go on the query string, so the crime scene map is scoped by agent and
            // incident together.
            parameter.Add("agentId", agentId.ToString());
            parameter.Add("incidentId", incidentId.ToString());
            string RequestURI = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetCrimeSceneMapDetails);
            RequestURI = GetQueryStringUrl(parameter, RequestURI);
            return await httpRepository.GetAsync<AnnotatedMap>(RequestURI, authToken, cancellationToken);
        }

        #endregion
        #region CaptinHubProxy

        /// <summary>
        /// Ask the server to add the client to a workgroup on their behalf.
        /// </summary>
        /// <param name="args">Arguments describing the request to join a workgroup.</param>
        /// <returns>
        /// Asynchronous task that creates a request for the server to add the client to a workgroup.
        /// </returns>
        public virtual async Task JoinGroup(JoinGroupArgs args)
        {
            // The local group list is updated before the server call, so if InvokeAsync throws,
            // Groups still names a group the server never joined.
            Groups.Add(args.GroupName);
            // Hub method names are plain strings, so renaming either side silently breaks the
            // call.
            await connectionManager.Connection.InvokeAsync("AddToGroup", args);
        }

        /// <summary>
        /// Ask the server to add a message to a workgroup chat.
        /// </summary>
        /// <param name="args">Arguments describing the request to send a group chat message.</param>
        /// <returns>
        /// Asynchronous task that creates the request to add a message to a workgroup chat.
        /// </returns>
        public virtual async Task SendGroupChatMessage(GroupChatMessageArgs args)
        {
            await connectionManager.Connection.InvokeAsync("SendGroupChatMessage", args);
        }

        /// <summary>
        /// Ask the server to remove the client from a workgroup on their behalf.
        /// </summary>
        /// <param name="args">Arguments describing the request to leave a workgroup.</param>
        /// <returns>
        /// Asynchronous task to create the request for the server to remove the client from a workgroup.
        /// </returns>
        public virtual async Task LeaveGroup(LeaveGroupArgs args)
        {
            // The group is dropped locally before the server is asked, so a failed invoke leaves
            // the client believing it has already left.
            Groups.Remove(args.GroupName);
            await connectionManager.Connection.InvokeAsync("RemoveFromGroup", args);
        }

        /// <summary>
        /// This client member that receives individual user group invitations.
        /// </summary>
        /// <param name="args">Invitation messaage.</param>
        /// <returns>
        /// Asynchronous task to handle the group invitation.
        /// </returns>
        public virtual async Task GroupChatInvitation(InviteToGroupChatArgs args)
        {
        }

        /// <summary>
        /// Ask the server to issue a TORRERIO incident alert to dispatchers and other units within the TORRERIO distribution group.
        /// </summary>
        /// <param name="args">Arguments describing the TORRERIO incident alert request.</param>
        /// <returns>
        /// Asynchronous task to create the dispatcher TORRERIO incident alert request.
        /// </returns>
        public virtual async Task IssueTorrerioIncidentAlert(TorrerioIncidentAlertArgs args)
        {
            await connectionManager.Connection.InvokeAsync("IssueTorrerioIncidentAlert", args);
        }

        /// <summary>
        /// This client member that receives a dispatcher TORRERIO incident alert.
        /// </summary>
        /// <param name="args">Arguments describing the received TORRERIO incident alert.</param>
        /// <returns>
        /// Asynchronous task to create the client response to the dispatcher TORRERIO incident alert.
        /// </returns>
        public virtual async Task ReceiveTorrerioIncidentAlert(TorrerioIncidentAlertArgs args)
        {
            // TimeStamp is converted to local time for display only. The user named is this
            // client's own Username, not a value taken from the alert args.
            await WriteLogAsync($"CAPTIN Client TORRERIO Activation Alert Received\n\t{args.TimeStamp.ToLocalTime()}: User {Username} {args.AgencyName} has a {args.IncidentType}");
        }

        /// <summary>
        /// Ask the server to acknowledge the last received TORRERIO incident alert.
        /// </summary>
        /// <returns>
        /// Asynchronous task to create the request for the server to acknowledge the last received TORRERIO incident alert.
        /// </returns>
        public virtual async Task AcknowledgeTorrerioIncidentAlert()
        {
            // Each acknowledgement gets a fresh Id and a UTC timestamp. The args carry no alert
            // Id, so which alert is acknowledged is left to the server.
            TorrerioIncidentAcknowledgementArgs args = new TorrerioIncidentAcknowledgementArgs
            {
                Id = Guid.NewGuid(),
                Username = Username,
                TimeStamp = DateTime.UtcNow
            };

            // A new Guid is generated per call, so repeated acknowledgements are never
            // deduplicated by Id on this side.
            await connectionManager.Connection.InvokeAsync("TorrerioIncidentAlertAcknowledgement", args);
        }

        /// <summary>
        /// Ask the server to activate a TORRERIO incident.
        /// </summary>
        /// <param name="latitude">Latitude of the TORRERIO incident.</param>
        /// <param name="longitude">Longitude of the TORRERIO incident.</param>
        /// <returns>
        /// Asynchronous task to create the TORRERIO incident activation request.
        /// </returns>
        public virtual async Task ActivateTorrerioIncident(decimal latitude, decimal longitude)
        {
            // Latitude and longitude are sent as decimal values, exactly as the caller supplied
            // them. The timestamp is UTC, so receivers must convert it for local display.
            TorrerioIncidentActivationArgs args = new TorrerioIncidentActivationArgs()
            {
                Id = Guid.NewGuid(),
                Username = Username,
                Latitude = latitude,
                Longitude = longitude,
                TimeStamp = DateTime.UtcNow
            };

            await connectionManager.Connection.InvokeAsync("TorrerioIncidentActivation", args);
        }

        /// <summary>
        /// Ask the server to deactivate the TORRERIO incident associated with the client.
        /// </summary>
        /// <returns>
        /// Asynchronous task to create the request for the server to deactivate the TORRERIO incident.
        /// </returns>
        public virtual async Task DeactivateTorrerioIncident()
        {
            // The request names only this client's Username, so the server has to find the active
            // incident from that.
            TorrerioIncidentDeactivationArgs args = new TorrerioIncidentDeactivationArgs
            {
                Id = Guid.NewGuid(),
                Username = Username,
                TimeStamp = DateTime.UtcNow
            };

            // The hub method name must match the server exactly, including the capital A in
            // "DeActivation"; a mismatch fails only at run time.
            await connectionManager.Connection.InvokeAsync("TorrerioIncidentDeActivation", args);
        }

        /// <summary>
        /// Ask the server to configure client features.
        /// </summary>
        /// <param name="args">Array of configuration options.</param>
        /// <returns>
        /// Asynchronous task for sending the client configuration options to the server.
        /// </returns>
        public virtual async Task SetClientConfiguration(CaptinClientConfigurationArgs args)
        {
            await connectionManager.Connection.InvokeAsync("SetClientConfiguration", args);
        }

        /// <summary>
        /// Client member that receives configuration options from the server.
        /// </summary>
        /// <param name="args">Array of configuration options and their values.</param>
        /// <returns>
        /// Asynchronous task to create the response to the client configuration options.
        /// </returns>
        public virtual async Task ReceiveClientConfiguration(CaptinClientConfigurationArgs args)
        {
        }

        /// <summary>
        /// Ask the server to reset the client send with next response heartbeat.
        /// </summary>
        /// <param name="args">Parameters describing the heartbeat.</param>
        /// <returns>
        /// Asynchronous task to request the server to reset the client heartbeat timeout.
        /// </returns>
        public virtual async Task Tick(HeartbeatArgs args)
        {
            // The client sends Tick and expects Tock back; the two names pair up the request with
            // its response.
            await connectionManager.Connection.InvokeAsync("Tick", args);
        }

        /// <summary>
        /// Client member that resets the server send heartbeat.
        /// </summary>
        /// <param name="args">Parameters describing the heartbeat.</param>
        /// <returns>
        /// Asynchronous task to request the client to reset the server heartbeat timeout.
        /// </returns>
        public virtual async Task Tock(HeartbeatArgs args)
        {
        }

        /// <summary>
        /// Ask the server to notify other clients that a new client has joined and to send a list of all current clients that have joined.
        /// </summary>
        /// <returns>
        /// Asynchronous task to handle client join.
        /// </returns>
        public virtual async Task Join()
        {
            UserJoinedArgs args = new UserJoinedArgs() { Username = Username };
            // Only the method name is sent; the server works out the joining user from the
            // connection, not from a username passed here.
            await connectionManager.Connection.InvokeAsync("Join");
        }

        /// <summary>
        /// Client member to receive matching joins.
        /// </summary>
        /// <param name="args">Join message.</param>
        /// <returns>
        /// Asynchronous task to map client ConnectionId to a UserId with an online user.
        /// </returns>
        public virtual async Task Joined(UserJoinedArgs args)
        {
            // Assigning by key rather than adding means a repeated join for the same username
            // replaces the earlier ConnectionId instead of failing.
            UsernameIDMap[args.Username] = args.ConnectionId;
        }

        /// <summary>
        /// Client member that receives a list of users that need to be notified.
        /// </summary>
        /// <param name="args">Array of users that need to be notified.</param>
        /// <returns>
        /// Asynchronous task to handle notification.
        /// </returns>
        public virtual async Task OnlineUsers(OnlineUsersArgs args)
        {
            foreach (var user in args.OnlineUsers)
            {
                // If a username appears more than once, the last entry in the list wins. A null
                // OnlineUsers list would throw here.
                UsernameIDMap[user.Username] = user.ConnectionId;
            }
        }

        /// <summary>
        /// A newly online user is not added to UsernameIDMap here, unlike Joined and OnlineUsers.
        /// </summary>
        public virtual async Task NewOnlineUser(UserInfo userInfo)
        {
        }

        /// <summary>
        /// Ask the server to remove client from the active client list.
        /// </summary>
        /// <returns>Asynchronous task to handle removing the client from the server client list.</returns>
        public virtual async Task Leave()
        {
            await connectionManager.Connection.InvokeAsync("Leave");
        }

        /// <summary>
        /// Ask the server to callback and test pong round trip connection time.
        /// </summary>
        /// <param name="value">Test parameter to comfirm callback.</param>
        /// <returns>Asynchronous task to handle requesting a pong response.</returns>
        public virtual async Task Ping(string value)
        {
            // The server is always sent the fixed value "Tag!", whatever value the caller passes
            // in; Pong logs what comes back.
            await connectionManager.Connection.InvokeAsync("Ping", "Tag!");
        }

        /// <summary>
        /// Client member to process pong response from server.
        /// </summary>
        /// <param name="value">Returned parameter used to validate the client.</param>
        /// <returns>Asynchronous task to handle processing the pong response.</returns>
        public virtual async Task Pong(string value)
        {
            // This only logs the returned value and does not compare it with what was sent.
            await WriteLogAsync($"Client responds with Pong: {value}");
        }

        /// <summary>
        /// Ask the server to send configuration options to the client.
        /// </summary>
        /// <param name="args">Configuration options.</param>
        /// <returns>Asynchronous task to handle client configuration.</returns>
        public virtual async Task ConfigureClient(CaptinClientConfigurationArgs args)
        {
            await WriteLogAsync("Client Configuration Message Received");
            // Each option is logged on its own tab-indented line as key and quoted value. A null
            // Options collection would throw.
            foreach (var option in args.Options)
                await WriteLogAsync($"\tOptions[{option.Key}]=\"{option.Value}\"");
        }

        #endregion
        #region Infrastructure

        /// <summary>
        /// Write asynchronous message to the client Console.
        /// </summary>
        /// <param name="entry">String text to write.</param>
        /// <returns>Asynchronous task to write text entry.</returns>
        public async Task WriteLogAsync(string entry)
        {
            // The console write is synchronous, so the returned task is already complete when the
            // method returns.
            Console.WriteLine(entry);
        }

        static async Task WriteTextAsync(string filePath, string text)
        {
            // Encoding.Unicode is UTF-16 little endian and GetBytes writes no byte order mark, so
            // files written here can only be read back by a reader that uses the same encoding, as
            // ReadTextAsync does.
            byte[] encodedText = Encoding.Unicode.GetBytes(text);

            // Append creates the file if it does not exist. FileShare.None makes any other open of
            // the file fail with an IOException while this write is in progress.
            using (var sourceStream = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.None, bufferSize: 4096, useAsync: true))
            {
                await sourceStream.WriteAsync(encodedText, 0, encodedText.Length);
            }
        }

        static async Task<string> ReadTextAsync(string filePath)
        {
            // Open throws if the file is missing. FileShare.Read lets other readers in but refuses
            // a concurrent WriteTextAsync while the file is being read.
            using (var sourceStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 4096, useAsync: true))
            {
                var sb = new StringBuilder();

                byte[] buffer = new byte[0x1000];
                int numRead;
                while ((numRead = await sourceStream.ReadAsync(buffer, 0, buffer.Length)) != 0)
                {
                    // Each chunk is decoded on its own with the same UTF-16 encoding that
                    // WriteTextAsync uses. The 0x1000 byte buffer holds 2048 UTF-16 code units.
                    string text = Encoding.Unicode.GetString(buffer, 0, numRead);
                    sb.Append(text);
                }

                return sb.ToString();
            }
        }

        #endregion Infrastructure

    }
}
