// Stand-in for the Captin server (not in this repository): the SignalR hub at Hubs/captinHub (default JSON protocol, as the app's client).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;

namespace CaptinServer
{
    /// <summary>
    /// Each officer's connections sit in a group named by the officer's id; the REST routes push to those groups.
    /// The client invokes JoinHub after connecting; the other invokes are here minimally.
    /// </summary>
    public class CaptinHub : Hub
    {
        private readonly Store store;
        private readonly IServiceProvider services;

        public CaptinHub(Store store, IServiceProvider services)
        {
            this.store = store;
            this.services = services;
        }

        public async Task JoinHub(string agentId)
        {
            if (!Guid.TryParse(agentId, out var id) || store.FindOfficer(id) == null)
            {
                throw new HubException("Unknown officer " + agentId);
            }
            await Groups.AddToGroupAsync(Context.ConnectionId, id.ToString());
            if (Context.Items.TryAdd("agentId", id))
            {
                await Run(c =>
                {
                    c.Store.Connections[id] = c.Store.Connections.GetValueOrDefault(id) + 1;
                    return AgentRoutes.SetOnline(c, id, true);
                }, id);
            }
        }

        /// <summary>An officer whose last connection closes goes offline.</summary>
        public override async Task OnDisconnectedAsync(Exception exception)
        {
            if (Context.Items.TryGetValue("agentId", out var value) && value is Guid id)
            {
                await Run(c =>
                {
                    var left = c.Store.Connections.GetValueOrDefault(id) - 1;
                    c.Store.Connections[id] = Math.Max(0, left);
                    return left > 0 || c.Store.FindOfficer(id) == null || AgentRoutes.SetOnline(c, id, false);
                }, id);
            }
            await base.OnDisconnectedAsync(exception);
        }

        public async Task LeaveFromHub(string agentId)
        {
            if (Guid.TryParse(agentId, out var id))
            {
                await Groups.RemoveFromGroupAsync(Context.ConnectionId, id.ToString());
            }
        }

        public Task Ping(string tag) => Clients.Caller.SendAsync("Pong", tag);

        /// <summary>A commander's client starting a welfare check over the hub (UserId = the sender).</summary>
        public Task CreateOfficerWelfareCheck(OfficerWelfareCheckNotificationArgs args) =>
            Run(c => AgentRoutes.StartWelfareChecks(c, new OfficerWelfareCheck { IncidentId = args.IncidentId, Comment = args.MessageContent }, null), args.UserId);

        public Task SendGroupChatMessage(GroupChatMessageArgs args) => Run(c => ChatRoutes.SendGroupMessage(c, args), args.UserId);

        /// <summary>Runs store code as the given officer under the store's lock, then sends its pushes.</summary>
        private async Task Run(Func<Call, object> action, Guid caller)
        {
            var call = new Call(Context.GetHttpContext(), store, null) { Caller = caller };
            try
            {
                lock (store)
                {
                    action(call);
                }
            }
            catch (ApiError e)
            {
                throw new HubException(e.Message);
            }
            await Hubs.Send(services, call.Pushes);
        }
    }
}
