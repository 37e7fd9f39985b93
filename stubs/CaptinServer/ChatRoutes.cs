// Stand-in for the Captin server (not in this repository): private chats, private messages, messages to the incident commander and group chats.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Models.Brief;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Chat;
using ZaltaTo.Captin.Models.GroupChat;
using ZaltaTo.Captin.Models.Message;
using ZaltaTo.Captin.Models.Notifications;

namespace CaptinServer
{
    public static class ChatRoutes
    {
        public static void Map(WebApplication app)
        {
            CaptinServerApp.Api(app, "GET", "GetPrivateChatMessages", c =>
                Conversation(c.Store.ChatMessages, m => m.SenderId, m => m.RecipientId, m => m.TimeStamp, c.QueryId("senderId"), c.QueryId("recipientId"), c.QueryInt("skip"), c.QueryInt("take"))
                    .Select(m => { var view = Json.Clone<PrivateChatMessage>(m); view.Sender = c.Store.AgentOf(m.SenderId); view.Recipient = c.Store.AgentOf(m.RecipientId); return view; }).ToList());
            CaptinServerApp.Api(app, "POST", "SendChatMessage", SendChatMessage);
            CaptinServerApp.Api(app, "GET", "GetUnreadChatCount", c =>
                // the messages recipientId sent senderId that senderId has not read
                c.Store.ChatMessages.Count(m => m.SenderId == c.QueryId("recipientId") && m.RecipientId == c.QueryId("senderId") && c.Store.UnreadChatMessages.Contains(m.Id)));
            CaptinServerApp.Api(app, "POST", "UpdateUnreadChatCount", c =>
            {
                // senderId has read the conversation with recipientId
                var reader = c.QueryId("senderId");
                var other = c.QueryId("recipientId");
                foreach (var m in c.Store.ChatMessages.Where(m => m.SenderId == other && m.RecipientId == reader))
                {
                    c.Store.UnreadChatMessages.Remove(m.Id);
                }
                return true;
            });
            CaptinServerApp.Api(app, "GET", "GetPrivateMessages", c =>
                Conversation(c.Store.PrivateMessages, m => m.SenderId, m => m.RecipientId, m => m.TimeStamp, c.QueryId("senderId"), c.QueryId("recipientId"), c.QueryInt("skip"), c.QueryInt("take")));
            CaptinServerApp.Api(app, "POST", "AddPrivateMessage", c =>
            {
                var args = c.Body<PrivateMessageArgs>();
                return AddPrivateMessage(c, args.UserId, args.RecipientId, args.MessageContent, args.IncidentId, null);
            });
            CaptinServerApp.Api(app, "POST", "AddCommentIC", AddCommentIC);
            CaptinServerApp.Api(app, "GET", "GetAllChatConversations", c =>
                Partners(c, c.Store.ChatMessages, m => m.SenderId, m => m.RecipientId, m => m.TimeStamp)
                    .Select(p => new PrivateChatConversation { Participants = p.ToList() }).ToList());
            CaptinServerApp.Api(app, "GET", "GetAllPrivateMessageAgents", c =>
                Partners(c, c.Store.PrivateMessages, m => m.SenderId, m => m.RecipientId, m => m.TimeStamp)
                    .Select(p => new PrivateMessageConversation { Participants = new ObservableCollection<Agent>(p) }).ToList());

            CaptinServerApp.Api(app, "POST", "CreateChatGroup", CreateChatGroup);
            CaptinServerApp.Api(app, "POST", "AddMembersToGroup", c =>
            {
                var args = c.Body<InviteToGroupChatArgs>();
                var group = c.Store.GroupByName(args.GroupName);
                RequireMember(group, args.UserId == Guid.Empty ? c.Caller : args.UserId);
                AddMembers(c, group, args.Members ?? new List<Guid>());
                return c.Store.GroupView(group, c.Caller, 0, 0);
            });
            CaptinServerApp.Api(app, "DELETE", "DeleteChatGroup", c =>
            {
                var group = c.Store.Group(c.QueryId("chatGroupId"));
                if (group.OwnerId != c.Caller)
                {
                    throw new ApiError(403, "Only the group's admin can delete it.");
                }
                DeleteGroup(c, group);
                return true;
            });
            CaptinServerApp.Api(app, "GET", "GetChatGroupsByUserId", c =>
            {
                var userId = c.QueryId("userId");
                var groups = c.Store.ChatGroups.Where(g => g.Members.Any(m => m.Id == userId))
                    .OrderByDescending(g => c.Store.GroupMessages.Where(m => m.ChatGroupId == g.Id).Select(m => m.TimeStamp).DefaultIfEmpty(g.CreatedUTC).Max());
                return Store.Page(groups, c.QueryInt("skip"), c.QueryInt("take")).Select(g => c.Store.GroupView(g, userId, 0, 1)).ToList();
            });
            CaptinServerApp.Api(app, "GET", "GetChatGroupByGroupandUserId", c =>
            {
                var group = c.Store.Group(c.QueryId("chatGroupId"));
                RequireMember(group, c.QueryId("userId"));
                return c.Store.GroupView(group, c.QueryId("userId"), c.QueryInt("skip"), c.QueryInt("take"));
            });
            CaptinServerApp.Api(app, "GET", "UpdateUnreadGroupChatCount", c =>
            {
                c.Store.UnreadGroupCounts[(c.QueryId("chatGroupId"), c.QueryId("userId"))] = 0;
                return true;
            });
            CaptinServerApp.Api(app, "POST", "SendGroupMessage", c => SendGroupMessage(c, c.Body<GroupChatMessageArgs>()));
            CaptinServerApp.Api(app, "POST", "UpdateChatGroup", UpdateChatGroup);
            CaptinServerApp.Api(app, "POST", "RemoveMemberFromGroup", RemoveMember);
            CaptinServerApp.Api(app, "POST", "LeaveFromGroup", c =>
            {
                var args = c.Body<LeaveGroupArgs>();
                Leave(c, c.Store.GroupByName(args.GroupName), args.UserId == Guid.Empty ? c.Caller : args.UserId);
                return true;
            });
            CaptinServerApp.Api(app, "POST", "ChangeGroupOwner", ChangeOwner);
        }

        /// <summary>The messages between two officers, newest page first (skip/take count back from the newest), returned oldest first.</summary>
        private static List<T> Conversation<T>(List<T> all, Func<T, Guid> from, Func<T, Guid> to, Func<T, DateTime> time, Guid a, Guid b, int skip, int take) =>
            Store.Page(all.Where(m => (from(m) == a && to(m) == b) || (from(m) == b && to(m) == a)).OrderByDescending(time), skip, take).Reverse().ToList();

        private static object SendChatMessage(Call c)
        {
            var args = c.Body<PrivateChatMessageArgs>();
            var senderId = args.UserId == Guid.Empty ? c.Caller : args.UserId;
            var sender = c.Store.Officer(senderId).Agent;
            var recipient = c.Store.Officer(args.RecipientId).Agent;
            var message = new PrivateChatMessage
            {
                Id = Guid.NewGuid(),
                SenderId = sender.Id,
                RecipientId = recipient.Id,
                Content = args.MessageContent,
                TimeStamp = DateTime.UtcNow,
                CreatedDateTime = DateTime.UtcNow,
            };
            c.Store.ChatMessages.Add(message);
            c.Store.UnreadChatMessages.Add(message.Id);
            var n = c.Store.Notify(recipient.Id, NotificationType.PrivateChatTrigger, "Chat message from " + sender.Name, args.MessageContent, NullIfEmpty(args.IncidentId));
            n.RecipientId = sender.Id;
            c.Push(new[] { recipient.Id }, "ReceiveChatMessage", new PrivateChatMessageArgs
            {
                Id = message.Id,
                UserId = sender.Id,
                Username = sender.Name,
                ProfileImage = sender.ProfileImageUri,
                MessageContent = message.Content,
                TimeStamp = message.TimeStamp,
                IncidentId = args.IncidentId,
                RecipientId = recipient.Id,
                Recipient = recipient.Name,
            });
            return new PrivateChatMessage
            {
                Id = message.Id, SenderId = sender.Id, Sender = sender, RecipientId = recipient.Id, Recipient = recipient,
                Content = message.Content, TimeStamp = message.TimeStamp, CreatedDateTime = message.CreatedDateTime,
            };
        }

        /// <summary>For each officer agentId has exchanged messages with, the latest first: [agentId, that officer].</summary>
        private static IEnumerable<Agent[]> Partners<T>(Call c, List<T> all, Func<T, Guid> from, Func<T, Guid> to, Func<T, DateTime> time)
        {
            var me = c.QueryId("agentId");
            return all.Where(m => from(m) == me || to(m) == me).OrderByDescending(time)
                .Select(m => from(m) == me ? to(m) : from(m)).Distinct()
                .Where(id => c.Store.FindOfficer(id) != null)
                .Select(id => new[] { c.Store.Officer(me).Agent, c.Store.Officer(id).Agent });
        }

        private static Guid? NullIfEmpty(Guid id) => id == Guid.Empty ? null : id;

        private static PrivateMessage AddPrivateMessage(Call c, Guid senderId, Guid recipientId, string content, Guid incidentId, List<DigitalArtifact> artifacts)
        {
            senderId = senderId == Guid.Empty ? c.Caller : senderId;
            var sender = c.Store.Officer(senderId).Agent;
            var recipient = c.Store.Officer(recipientId).Agent;
            var message = new PrivateMessage
            {
                Id = Guid.NewGuid(),
                SenderId = sender.Id,
                RecipientId = recipient.Id,
                Content = content,
                TimeStamp = DateTime.UtcNow,
                CreatedDateTime = DateTime.UtcNow,
                DigitalArtifacts = artifacts ?? new List<DigitalArtifact>(),
            };
            c.Store.PrivateMessages.Add(message);
            var n = c.Store.Notify(recipient.Id, NotificationType.PrivateMessageTrigger, "Message from " + sender.Name, content, NullIfEmpty(incidentId));
            n.RecipientId = sender.Id;
            c.Push(new[] { recipient.Id }, "ReceiveMessage", new PrivateMessageArgs
            {
                Id = message.Id,
                UserId = sender.Id,
                Username = sender.Name,
                ProfileImage = sender.ProfileImageUri,
                MessageContent = content,
                TimeStamp = message.TimeStamp,
                IncidentId = incidentId,
                RecipientId = recipient.Id,
                Recipient = recipient.Name,
            });
            var view = Json.Clone<PrivateMessage>(message);
            view.Sender = sender;
            view.Recipient = recipient;
            return view;
        }

        /// <summary>One private message, with the attachments, to each incident commander of the sender's open incident.</summary>
        private static object AddCommentIC(Call c)
        {
            var senderId = c.QueryId("senderId");
            var incident = c.Store.Incident(c.QueryId("incidentId"));
            if (incident.IsClosed || !incident.OfficerIds.Contains(senderId))
            {
                throw new ApiError(400, "The incident is closed or you are not assigned to it.");
            }
            var artifacts = BodyOrEmpty(c);
            artifacts.ForEach(a => { a.Id = a.Id == Guid.Empty ? Guid.NewGuid() : a.Id; a.CreatedUTC = DateTime.UtcNow; });
            var commanders = c.Store.Commanders(incident).Where(id => id != senderId).ToList();
            if (commanders.Count == 0)
            {
                throw new ApiError(404, "The incident has no incident commander.");
            }
            var sent = commanders.Select(ic => AddPrivateMessage(c, senderId, ic, c.Query("content"), incident.Id, artifacts.Select(Json.Clone<DigitalArtifact>).ToList())).ToList();
            c.Push(commanders, "UpdateCommentIC", incident.Id.ToString());
            return sent;
        }

        private static List<DigitalArtifact> BodyOrEmpty(Call c)
        {
            try
            {
                return c.Body<List<DigitalArtifact>>();
            }
            catch (ApiError)
            {
                return new List<DigitalArtifact>();
            }
        }

        // ---- groups: named uniquely; pushes carry Id = the chat-group id -------------------------------------

        private static void RequireMember(ChatGroup group, Guid agentId)
        {
            if (!group.Members.Any(m => m.Id == agentId))
            {
                throw new ApiError(403, "You are not a member of this group.");
            }
        }

        private static bool NameTaken(Store store, string name, Guid exceptId) =>
            store.ChatGroups.Any(g => g.Id != exceptId && string.Equals(g.GroupName, name?.Trim(), StringComparison.OrdinalIgnoreCase));

        private static ChatGroup NewGroup(Call c, string name, string image, Guid ownerId, Guid? teamId)
        {
            var group = new ChatGroup
            {
                Id = Guid.NewGuid(),
                GroupName = name.Trim(),
                GroupImage = image,
                OwnerId = ownerId,
                CreatedUTC = DateTime.UtcNow,
                CreatedDateTime = DateTime.UtcNow,
                CreatorAgentId = ownerId,
                InvestigativeTeamId = teamId,
                Members = new ObservableCollection<Agent> { c.Store.Officer(ownerId).Agent },
            };
            c.Store.ChatGroups.Add(group);
            return group;
        }

        /// <summary>A taken or empty name answers a ChatGroup with an empty GroupName, as the app expects.</summary>
        private static object CreateChatGroup(Call c)
        {
            var args = c.Body<CreateChatGroupArgs>();
            if (string.IsNullOrWhiteSpace(args.GroupName) || NameTaken(c.Store, args.GroupName, Guid.Empty))
            {
                return new ChatGroup { GroupName = "" };
            }
            var group = NewGroup(c, args.GroupName, args.GroupImage, args.UserId == Guid.Empty ? c.Caller : args.UserId, null);
            return c.Store.GroupView(group, group.OwnerId, 0, 0);
        }

        /// <summary>The group of a lead's team: the existing one of that name (with the team's officers added) or a new one.</summary>
        public static object CreateTeamGroup(Call c)
        {
            var args = c.Body<InviteToGroupChatArgs>();
            var team = c.Store.Teams.FirstOrDefault(t => t.Id == args.InvestigativeTeamId);
            var name = string.IsNullOrWhiteSpace(args.GroupName) ? team?.Descriptor : args.GroupName;
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ApiError(400, "The group has no name.");
            }
            var ownerId = args.Members?.FirstOrDefault() is Guid first && first != Guid.Empty ? first : c.Caller;
            var group = c.Store.ChatGroups.FirstOrDefault(g => string.Equals(g.GroupName, name.Trim(), StringComparison.OrdinalIgnoreCase))
                ?? NewGroup(c, name, null, ownerId, team?.Id);
            AddMembers(c, group, (args.Members ?? new List<Guid>()).Concat(team?.AgentIds ?? new List<Guid>()).Append(ownerId));
            return c.Store.GroupView(group, c.Caller, 0, 0);
        }

        /// <summary>Adds the officers who are not yet members; every member but the one adding (whose app adds them itself) hears NewChatGroup once per new member (UserId).</summary>
        private static void AddMembers(Call c, ChatGroup group, IEnumerable<Guid> ids)
        {
            foreach (var id in ids.Distinct().Where(id => id != Guid.Empty && !group.Members.Any(m => m.Id == id)).ToList())
            {
                group.Members.Add(c.Store.Officer(id).Agent);
                var n = c.Store.Notify(id, NotificationType.GroupChatTrigger, "Added to group " + group.GroupName, group.GroupName, null);
                n.ChatGroupId = group.Id;
                var agent = c.Store.AgentOf(id);
                c.Push(group.Members.Select(m => m.Id).Where(m => m != c.Caller), "NewChatGroup", new CreateChatGroupArgs
                {
                    Id = group.Id,
                    UserId = id,
                    Username = agent.Name,
                    ProfileImage = agent.ProfileImageUri,
                    GroupName = group.GroupName,
                    GroupImage = group.GroupImage,
                    MessageContent = agent.Name + " joined " + group.GroupName,
                });
            }
        }

        public static GroupChatMessage SendGroupMessage(Call c, GroupChatMessageArgs args)
        {
            var group = c.Store.GroupByName(args.GroupName);
            var senderId = args.UserId == Guid.Empty ? c.Caller : args.UserId;
            RequireMember(group, senderId);
            var sender = c.Store.Officer(senderId).Agent;
            var message = new GroupChatMessage
            {
                Id = Guid.NewGuid(),
                ChatGroupId = group.Id,
                SenderId = sender.Id,
                SenderName = sender.Name,
                SenderProfileImage = sender.ProfileImageUri,
                Content = args.MessageContent,
                TimeStamp = DateTime.UtcNow,
                CreatedDateTime = DateTime.UtcNow,
            };
            c.Store.GroupMessages.Add(message);
            var others = group.Members.Select(m => m.Id).Where(id => id != sender.Id).ToList();
            foreach (var id in others)
            {
                c.Store.UnreadGroupCounts.TryGetValue((group.Id, id), out var count);
                c.Store.UnreadGroupCounts[(group.Id, id)] = count + 1;
                var n = c.Store.Notify(id, NotificationType.GroupChatTrigger, sender.Name + " @ " + group.GroupName, args.MessageContent, NullIfEmpty(args.IncidentId));
                n.ChatGroupId = group.Id;
            }
            c.Push(others, "RecieveGroupChatMessage", new GroupChatMessageArgs
            {
                Id = group.Id,
                UserId = sender.Id,
                Username = sender.Name,
                ProfileImage = sender.ProfileImageUri,
                MessageContent = message.Content,
                TimeStamp = message.TimeStamp,
                GroupName = group.GroupName,
                IncidentId = args.IncidentId,
            });
            return message;
        }

        /// <summary>Renames and re-pictures a group (Id); false if another group has the name.</summary>
        private static object UpdateChatGroup(Call c)
        {
            var args = c.Body<CreateChatGroupArgs>();
            var group = c.Store.Group(args.Id);
            RequireMember(group, c.Caller);
            if (string.IsNullOrWhiteSpace(args.GroupName) || NameTaken(c.Store, args.GroupName, group.Id))
            {
                return false;
            }
            group.GroupName = args.GroupName.Trim();
            group.GroupImage = args.GroupImage;
            group.EditedDateTime = DateTime.UtcNow;
            group.EditedAgentId = c.Caller;
            c.Push(group.Members.Select(m => m.Id), "UpdateChatGroup", new UpdateChatGroupArgs { Id = group.Id, GroupName = group.GroupName, GroupImage = group.GroupImage });
            return true;
        }

        private static object RemoveMember(Call c)
        {
            var args = c.Body<RemoveMemberFromChatGroupArgs>();
            var group = c.Store.GroupByName(args.GroupName);
            var adminId = args.UserId == Guid.Empty ? c.Caller : args.UserId;
            if (group.OwnerId != adminId)
            {
                throw new ApiError(403, "Only the group's admin can remove members.");
            }
            var member = group.Members.FirstOrDefault(m => m.Id == args.MemberId) ?? throw new ApiError(404, "The officer is not a member of this group.");
            var audience = group.Members.Select(m => m.Id).ToList();
            group.Members.Remove(member);
            c.Store.UnreadGroupCounts.Remove((group.Id, member.Id));
            var pushed = new RemoveMemberFromChatGroupArgs
            {
                Id = group.Id,
                UserId = adminId,
                Username = c.Store.AgentOf(adminId)?.Name,
                GroupName = group.GroupName,
                MemberId = member.Id,
                Member = member.Name,
                MessageContent = member.Name + " was removed from " + group.GroupName,
            };
            c.Push(audience, "RemoveMemberFromGroup", pushed);
            return pushed;
        }

        /// <summary>The leaver goes; an admin who leaves hands the group to the first other member; the last one out deletes it.</summary>
        private static void Leave(Call c, ChatGroup group, Guid agentId)
        {
            RequireMember(group, agentId);
            var audience = group.Members.Select(m => m.Id).ToList();
            group.Members.Remove(group.Members.First(m => m.Id == agentId));
            c.Store.UnreadGroupCounts.Remove((group.Id, agentId));
            var agent = c.Store.AgentOf(agentId);
            c.Push(audience, "LeftFromChatGroup", new LeaveGroupArgs { Id = group.Id, UserId = agentId, Username = agent?.Name, GroupName = group.GroupName, MessageContent = agent?.Name + " left " + group.GroupName });
            if (group.Members.Count == 0)
            {
                DeleteGroup(c, group);
            }
            else if (group.OwnerId == agentId)
            {
                SetOwner(c, group, group.Members[0].Id, agentId);
            }
        }

        private static object ChangeOwner(Call c)
        {
            var args = c.Body<AssignModeratorToChatGroupArgs>();
            var group = c.Store.GroupByName(args.GroupName);
            var adminId = args.UserId == Guid.Empty ? c.Caller : args.UserId;
            if (group.OwnerId != adminId)
            {
                throw new ApiError(403, "Only the group's admin can hand the group over.");
            }
            RequireMember(group, args.ModeratorId);
            return SetOwner(c, group, args.ModeratorId, adminId);
        }

        private static Agent SetOwner(Call c, ChatGroup group, Guid ownerId, Guid byId)
        {
            group.OwnerId = ownerId;
            var owner = c.Store.Officer(ownerId).Agent;
            c.Push(group.Members.Select(m => m.Id), "ChangeAdmin", new AssignModeratorToChatGroupArgs
            {
                Id = group.Id,
                UserId = byId,
                Username = c.Store.AgentOf(byId)?.Name,
                GroupName = group.GroupName,
                ModeratorId = ownerId,
                Moderator = owner.Name,
                MessageContent = owner.Name + " is now the admin of " + group.GroupName,
            });
            var view = Json.Clone<Agent>(owner);
            view.IsGroupAdmin = true;
            return view;
        }

        private static void DeleteGroup(Call c, ChatGroup group)
        {
            var audience = group.Members.Select(m => m.Id).ToList();
            c.Store.ChatGroups.Remove(group);
            c.Store.GroupMessages.RemoveAll(m => m.ChatGroupId == group.Id);
            c.Store.Notifications.Where(n => n.ChatGroupId == group.Id).ToList().ForEach(n => n.IsCleared = true);
            c.Push(audience, "DeleteGroup", group.Id.ToString());
        }
    }
}
