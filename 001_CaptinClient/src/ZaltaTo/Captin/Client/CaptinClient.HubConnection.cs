/*
 * Opens and keeps open one SignalR hub connection, at the connection manager's base URL plus
 * "Hubs/captinHub", and sends every server call it subscribes to into a method of the same name on
 * this client. ConnectHub creates the shared connectionManager and its Connection only when they
 * are missing. Handlers and the Closed restart hook are attached only when a connection is built,
 * so calling ConnectHub again never subscribes twice. On later calls it only starts the existing
 * connection, and only if it is Disconnected. Every exception raised while building or starting is
 * swallowed, so callers must check the connection state to learn whether it connected.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Essentials;

using Microsoft.AspNetCore.SignalR.Client;

using ZaltaTo.Captin.Messages;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Utility;
using ZaltaTo.Captin.Models;
using System.Net.Http.Headers;
using ZaltaTo.Captin.Client.Services;

namespace ZaltaTo.Captin.Client
{
    public partial class CaptinClient : BaseRepository, ICaptinClient, IHubClient
    {
        /// <summary>
        /// Can be called repeatedly: the first call builds, wires and starts the connection, and
        /// each later call at most restarts it. A connection that is Connecting, Reconnecting or
        /// Connected is left alone. The returned task completes without an exception even when the
        /// start fails.
        /// </summary>
        public async Task ConnectHub()
        {

            // The empty catch below covers the building, the handler registration and the start,
            // so a bad base URL or an unreachable server leaves the connection Disconnected (or
            // still null) and raises no error to the caller.
            try
            {
                // connectionManager is shared by the whole partial class; it is created lazily
                // here so that any member reaching it after ConnectHub sees the same instance and
                // connection.
                if (connectionManager == null)
                {
                    connectionManager = new CaptinConnectionManager();
                }
                // All handler registration lives inside this null check. If the Connection
                // property is later cleared, the next ConnectHub builds a fresh connection and
                // registers everything again on it.
                if (connectionManager.Connection == null)
                {
                    // The URL is joined by plain string concatenation, so BaseURL must end with a
                    // slash: a BaseURL ending in "api/" gives ".../api/Hubs/captinHub", while one
                    // ending in "api" gives ".../apiHubs/captinHub". With automatic reconnect, a
                    // dropped link first moves to Reconnecting, and Closed below fires only once
                    // those retries are given up.
                    connectionManager.Connection = new HubConnectionBuilder()
                    .WithAutomaticReconnect()
                    .WithUrl(connectionManager.BaseURL + "Hubs/captinHub")
                    .Build();

                    // The client treats the server as gone only after hearing nothing from it for
                    // this long, so a silent server is detected after ten hours instead of within
                    // seconds.
                    connectionManager.Connection.ServerTimeout = TimeSpan.FromHours(10);

                    // Each On<T> call binds a hub method name to a handler; the payload is
                    // deserialized into T, and the name must match what the server sends exactly,
                    // character for character, or the message is dropped with no handler run.
                    connectionManager.Connection.On<TorrerioIncidentAlertArgs>("ReceiveTorrerioIncidentAlert", async (args) =>
                        {

                            await this.ReceiveTorrerioIncidentAlert(args);
                        });
                    // Configuration, presence and ping replies follow; each lambda only awaits the
                    // matching instance method and adds no logic of its own.
                    connectionManager.Connection.On<CaptinClientConfigurationArgs>("ReceiveClientConfiguration", async (args) =>
                    {
                        await this.ReceiveClientConfiguration(args);
                    });
                    connectionManager.Connection.On<UserJoinedArgs>("Joined", async (args) =>
                    {
                        await this.Joined(args);
                    });
                    connectionManager.Connection.On<OnlineUsersArgs>("OnlineUsers", async (args) =>
                    {
                        await this.OnlineUsers(args);
                    });
                    // The Pong payload arrives as a bare string, with no argument type wrapped
                    // around it.
                    connectionManager.Connection.On<string>("Pong", async (value) =>
                    {

                        await this.Pong(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<OfficerWelfareCheckNotificationArgs>("ReceiveOfficerWelfareCheckNotification", async (value) =>
                    {
                        await this.ReceiveOfficerWelfareCheckNotification(value).ConfigureAwait(true);
                    });
                    
                    // "NewActiveUser" reuses the UserJoinedArgs shape registered for "Joined"
                    // above, so both handlers receive the same payload type.
                    connectionManager.Connection.On<UserJoinedArgs>("NewActiveUser", async (value) =>
                    {
                        await this.NewActiveUser(value).ConfigureAwait(true);
                    });
                    // Private chat and group chat events start here, covering direct messages,
                    // group creation and update, membership changes, group deletion and admin
                    // changes.
                    connectionManager.Connection.On<PrivateChatMessageArgs>("ReceiveChatMessage", async (value) =>
                    {
                        await this.ReceiveChatMessage(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<PrivateMessageArgs>("ReceiveMessage", async (value) =>
                    {
                        await this.ReceiveMessage(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<CreateChatGroupArgs>("NewChatGroup", async (value) =>
                    {
                        await this.NewChatGroup(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<UpdateChatGroupArgs>("UpdateChatGroup", async (value) =>
                    {
                        await this.UpdateChatGroup(value).ConfigureAwait(true);
                    });
                    // The server name "RecieveGroupChatMessage" is bound as spelled here; a server
                    // sending a differently spelled name would not reach this handler.
                    connectionManager.Connection.On<GroupChatMessageArgs>("RecieveGroupChatMessage", async (value) =>
                    {
                        await RecieveGroupChatMessage(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<RemoveMemberFromChatGroupArgs>("RemoveMemberFromGroup", async (value) =>
                    {
                        await this.RemoveMemberFromGroup(value).ConfigureAwait(true);
                    });


                    connectionManager.Connection.On<LeaveGroupArgs>("LeftFromChatGroup", async (value) =>
                    {
                        await this.LeftFromChatGroup(value).ConfigureAwait(true);
                    });
                    // Group deletion carries only the group id as a string, not an args object.
                    connectionManager.Connection.On<string>("DeleteGroup", async (groupId) =>
                    {
                        await this.DeleteGroup(groupId).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<AssignModeratorToChatGroupArgs>("ChangeAdmin", async (value) =>
                    {
                        await this.ChangeAdmin(value).ConfigureAwait(true);
                    });
                   

                    // Map events: officer positions arrive as LocationArgs and map area changes as
                    // MapAreaArgs; "RemoveOfficerLocation" further down carries only a string.
                    connectionManager.Connection.On<LocationArgs>("UpdateOfficersLocation", async (value) =>
                    {
                        await this.UpdateOfficersLocation(value).ConfigureAwait(true);
                    });

                    

                    connectionManager.Connection.On<MapAreaArgs>("UpdateMapArea", async (value) =>
                    {
                        await this.UpdateMapArea(value).ConfigureAwait(true);
                    });

                    // The three brief-info events receive a raw string each, so their handlers
                    // must parse or look up whatever that string holds.
                    connectionManager.Connection.On<string>("CreateBriefInfo", async (value) =>
                    {
                         await this.CreateBriefInfo(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<string>("UpdateBriefInfo", async (value) =>
                    {
                        await this.UpdateBriefInfo(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<string>("DeleteBriefInfo", async (value) =>
                    {
                        await this.DeleteBriefInfo(value).ConfigureAwait(true);
                    });

                    // Lead and incident events follow. Several names share one payload type:
                    // InvestigativeLeadArgs serves RefreshLead, LeadReview and the lead add,
                    // update, delete, assign and close events further down.
                    connectionManager.Connection.On<InvestigativeLeadArgs>("RefreshLead", async (value) =>
                    {
                        await this.RefreshLead(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<string>("CloseIncident", async (value) =>
                    {
                        await this.CloseIncident(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<OfficerWelfareCheckResponseArgs>("ReceiveOfficerWelfareCheckResponseNotification", async (value) =>
                    {
                        await this.ReceiveOfficerWelfareCheckResponseNotification(value).ConfigureAwait(true);
                    });


                    // Notes, IC comments and incident assignment also arrive as plain strings.
                    connectionManager.Connection.On<string>("UpdateNotes", async (value) =>
                    {
                        await this.UpdateNotes(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<string>("UpdateCommentIC", async (value) =>
                    {
                        await this.UpdateCommentIC(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<string>("AssignIncident", async (value) =>
                    {
                        await this.AssignIncident(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<InvestigativeLeadArgs>("LeadReview", async (value) =>
                    {
                        await this.LeadReview(value).ConfigureAwait(true);
                    });
                    // UserDetailsArgs is used both here and for "UpdateIncidentNotification"
                    // below, so a change to that type affects both handlers.
                    connectionManager.Connection.On<UserDetailsArgs>("UpdateUserDetails", async (value) =>
                    {
                        await this.UpdateUserDetails(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<InviteToAgencyArgs>("InviteToAgency", async (value) =>
                    {
                        await this.InviteToAgency(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<InviteToAgencyArgs>("RefreshInviteAgency", async (value) =>
                    {
                        await this.RefreshInviteAgency(value).ConfigureAwait(true);
                    });
                    // The object[] payload reaches the handler as an array of loosely typed
                    // values; RemoveIncident, and UpdateWelfareScheduledTime further down, must
                    // read the elements by position.
                    connectionManager.Connection.On<object[]>("RemoveIncident", async (value) =>
                    {
                        await this.RemoveIncident(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<UserDetailsArgs>("UpdateIncidentNotification", async (value) =>
                    {
                        await this.UpdateIncidentNotification(value).ConfigureAwait(true);
                    });


                    // Five server events (add, close, delete, refresh officers, update) all
                    // deserialize into TorrerioIncidentAddArgs and differ only in the handler they
                    // reach.
                    connectionManager.Connection.On<TorrerioIncidentAddArgs>("AddIncident", async (value) =>
                    {
                        await this.AddIncident(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<TorrerioIncidentAddArgs>("CloseTorrerioIncident", async (value) =>
                    {
                        await this.CloseTorrerioIncident(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<TorrerioIncidentAddArgs>("DeleteTorrerioIncident", async (value) =>
                    {
                        await this.DeleteTorrerioIncident(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<TorrerioIncidentAddArgs>("RefreshOfficers", async (value) =>
                    {
                        await this.RefreshOfficers(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<TorrerioIncidentAddArgs>("UpdateIncident", async (value) =>
                    {
                        await this.UpdateIncident(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<object[]>("UpdateWelfareScheduledTime", async (value) =>
                    {
                        await this.UpdateWelfareScheduledTime(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<string>("RemoveOfficerLocation", async (value) =>
                    {
                        await this.RemoveOfficerLocation(value).ConfigureAwait(true);
                    });


                    // Lead lifecycle events; "CloseTORRERIOLead" must be sent by the server with
                    // exactly this casing.
                    connectionManager.Connection.On<InvestigativeLeadArgs>("AddLead", async (value) =>
                    {
                        await this.AddLead(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<InvestigativeLeadArgs>("UpdateLead", async (value) =>
                    {
                        await this.UpdateLead(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<InvestigativeLeadArgs>("DeleteLead", async (value) =>
                    {
                        await this.DeleteLead(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<InvestigativeLeadArgs>("AssignLead", async (value) =>
                    {
                        await this.AssignLead(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<InvestigativeLeadArgs>("CloseTORRERIOLead", async (value) =>
                    {
                        await this.CloseTORRERIOLead(value).ConfigureAwait(true);
                    });



                    // Brief add, delete and update events share BriefRefreshArgs.
                    connectionManager.Connection.On<BriefRefreshArgs>("AddBrief", async (value) =>
                    {
                        await this.AddBrief(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<BriefRefreshArgs>("DeleteBrief", async (value) =>
                    {
                        await this.DeleteBrief(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<BriefRefreshArgs>("UpdateBrief", async (value) =>
                    {
                        await this.UpdateBrief(value).ConfigureAwait(true);
                    });


                    // The welfare-check refresh is separate from the welfare-check notification
                    // and response handlers registered earlier, and has its own args type.
                    connectionManager.Connection.On<OfficerWelfareCheckRefreshArgs>("OfficerWelfareInitiateRefresh", async (value) =>
                    {
                        await this.OfficerWelfareInitiateRefresh(value).ConfigureAwait(true);
                    });


                    // Administrative refresh events follow in groups that share one args type
                    // each: users, agencies, teams, templates, roles and permissions, tips and tip
                    // keywords.
                    connectionManager.Connection.On<UserRefreshArgs>("AddUser", async (value) =>
                    {
                        await this.AddUser(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<UserRefreshArgs>("UpdateUser", async (value) =>
                    {
                        await this.UpdateUser(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<UserRefreshArgs>("DeleteUser", async (value) =>
                    {
                        await this.DeleteUser(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<AgencyRefreshArgs>("AddAgency", async (value) =>
                    {
                        await this.AddAgency(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<AgencyRefreshArgs>("UpdateAgency", async (value) =>
                    {
                        await this.UpdateAgency(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<TeamRefreshArgs>("AddTeam", async (value) =>
                    {
                        await this.AddTeam(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<TeamRefreshArgs>("UpdateTeam", async (value) =>
                    {
                        await this.UpdateTeam(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<TeamRefreshArgs>("DeleteTeam", async (value) =>
                    {
                        await this.DeleteTeam(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<TemplateRefreshArgs>("AddTemplate", async (value) =>
                    {
                        await this.AddTemplate(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<TemplateRefreshArgs>("UpdateTemplate", async (value) =>
                    {
                        await this.UpdateTemplate(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<TemplateRefreshArgs>("DeleteTemplate", async (value) =>
                    {
                        await this.DeleteTemplate(value).ConfigureAwait(true);
                    });

                    // Custom role and app permission refreshes both receive CustomRoleArgs.
                    connectionManager.Connection.On<CustomRoleArgs>("RefreshCustomRole", async (value) =>
                    {
                        await this.RefreshCustomRole(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<CustomRoleArgs>("RefreshAppPermission", async (value) =>
                    {
                        await this.RefreshAppPermission(value).ConfigureAwait(true);
                    });

                    // Tipline events: tip and keyword add, edit and delete, then the marquee and
                    // instruction text, which reuse TipRefreshArgs.
                    connectionManager.Connection.On<TipRefreshArgs>("AddTip", async (value) =>
                    {
                        await this.AddTip(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<TipRefreshArgs>("EditTip", async (value) =>
                    {
                        await this.EditTip(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<TipRefreshArgs>("DeleteTip", async (value) =>
                    {
                        await this.DeleteTip(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<TipKeywordRefreshArgs>("AddTipKeyword", async (value) =>
                    {
                        await this.AddTipKeyword(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<TipKeywordRefreshArgs>("EditTipKeyword", async (value) =>
                    {
                        await this.EditTipKeyword(value).ConfigureAwait(true);
                    });
                    connectionManager.Connection.On<TipKeywordRefreshArgs>("DeleteTipKeyword", async (value) =>
                    {
                        await this.DeleteTipKeyword(value).ConfigureAwait(true);
                    });

                    connectionManager.Connection.On<TipRefreshArgs>("UpdateTiplineMarqueeText", async (value) =>
                    {
                        await this.UpdateTiplineMarqueeText(value).ConfigureAwait(true);
                    });



                    // This is the last server event bound before the close hook is attached.
                    connectionManager.Connection.On<TipRefreshArgs>("UpdateTiplineInstructionText", async (value) =>
                    {
                        await this.UpdateTiplineInstructionText(value).ConfigureAwait(true);
                    });
                    // Closed runs once the connection is closed for good, including after the
                    // automatic reconnect attempts are given up. The error argument is ignored, so
                    // a restart is tried whatever caused the close. It is attached once, together
                    // with the handlers, so it is never stacked on a reused connection.
                    connectionManager.Connection.Closed += async (error) =>
                    {
                        // The first restart attempt is wrapped so that its failure falls through
                        // to the state check below instead of ending the handler.
                        try
                        {
                            await connectionManager.Connection.StartAsync().ConfigureAwait(true);
                        }
                        catch (Exception)
                        {
                        }
                        // After a successful first attempt the state is no longer Disconnected and
                        // the second start is skipped; only a failed first attempt leads to one
                        // more try. There is no loop, so if both tries fail the connection stays
                        // Disconnected until ConnectHub runs again.
                        if (connectionManager.Connection.State == HubConnectionState.Disconnected)
                        {
                            await connectionManager.Connection.StartAsync().ConfigureAwait(true);
                        }
                    };

                }
                // StartAsync is called only from Disconnected, because starting a connection in
                // any other state raises an exception. On the first call this is the initial
                // connect; on later calls it restarts a connection that closed.
                if (connectionManager.Connection.State == HubConnectionState.Disconnected)
                {
                    await connectionManager.Connection.StartAsync().ConfigureAwait(true);
                }
            }
            catch (Exception)
            {
            }
            
        }
    }
}
