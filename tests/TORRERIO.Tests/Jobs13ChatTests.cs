using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using CaptinServer;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TORRERIO.Tests
{
    /// <summary>
    /// J14 private chat, J16 create a group, J17 group chat, J18 manage a group: each from the login page, through the
    /// screen, against the server stand-in (and Azurite for the photos). The other officer is Aisha Khan, who logs in to
    /// the same server over REST and listens on the hub.
    /// </summary>
    public class Jobs13ChatTests
    {
        private static readonly Guid James = new Guid("0b000000-0000-4000-8000-000000000002");
        private static readonly Guid Aisha = new Guid("0b000000-0000-4000-8000-000000000003");
        private static readonly Guid Maria = new Guid("0b000000-0000-4000-8000-000000000001");
        private static readonly Guid Tom = new Guid("0b000000-0000-4000-8000-000000000004");

        [Fact]
        public void J14_AProfileChatSendsATextAndAPhotoShowsTheReplyFromTheHubAndClearsTheUnreadCount()
        {
            using var session = new AppSession();
            using var aisha = new Officer(session, "aisha.khan@metro.police", "FieldTwo#2", Aisha);
            OpenChat(session);
            session.Do("tap Directory").Do("wait Maria Lopez").Do("pick agentStatusComboBox 2").Do("wait Aisha Khan")
                .Do("tap Aisha Khan").Do("wait OFFICER PROFILE").Do("tap Chat").Do("wait Type a message")
                .Do("type Type a message Meet at the north gate").Do("tap Send");
            Until(session, s => s.ChatMessages.Any(m => m.SenderId == James && m.Content == "Meet at the north gate"));
            session.Do("sleep 1000"); // the chat takes a photo only once the text's send has ended

            int from = session.Transcript.Length;
            session.Do("file " + Photo()).Do("tap Camera");
            session.WaitFor("?: (photo ", from);
            Until(session, s => s.ChatMessages.Any(m => m.SenderId == James && m.RecipientId == Aisha && m.Content.StartsWith("http://127.0.0.1:10000/")));

            from = session.Transcript.Length;
            aisha.Post("SendChatMessage", new { UserId = Aisha, RecipientId = James, MessageContent = "Copy that, James" });
            session.WaitFor("?: Copy that, James", from);
            // The open chat reads the reply: unread and notified no more.
            Until(session, s => s.ChatMessages.Where(m => m.SenderId == Aisha).All(m => !s.UnreadChatMessages.Contains(m.Id))
                && s.Notifications.Where(n => n.AgentId == James && n.RecipientId == Aisha).All(n => n.IsSeen));

            // The recent chats list now holds the conversation, with its last message.
            from = session.Transcript.Length;
            session.Do("back").Do("back").Do("tap Chats");
            session.WaitFor("Copy that, James", session.WaitFor("[0] Aisha Khan", from));
        }

        [Fact]
        public void J16_TheGroupsAddButtonRefusesATakenNameThenCreatesTheGroupWithAPictureAndOpensIt()
        {
            using var session = new AppSession();
            using var aisha = new Officer(session, "aisha.khan@metro.police", "FieldTwo#2", Aisha);
            aisha.Post("CreateChatGroup", new { UserId = Aisha, GroupName = "Night Shift" });
            OpenChat(session);
            session.Do("tap Groups").Do("wait You have no groups").Do("tap addGroupButton").Do("wait Maria Lopez")
                .Do("pick agentStatusComboBox 2").Do("wait Aisha Khan").Do("pick membersList 0").Do("pick membersList 1")
                .Do("tap createGroupButton").Do("wait Group Participants").Do("type Type Group Name night shift");

            int from = session.Transcript.Length;
            session.Do("tap createButton");
            session.WaitFor("Group name already exists.", from);
            session.Do("answer OK").Do("file " + Photo()).Do("tap CameraIcon").Do("wait profilePictureButton")
                .Do("type Type Group Name Night Watch");
            session.WaitFor("( BackArrowIcon )\n", session.WaitFor("Type Group Name: [Night Watch]", from)); // enabled again once the refusal has ended
            session.Do("tap createButton");
            session.WaitFor("James Carter, Aisha Khan, Maria Lopez", session.WaitFor("--- Night Watch ---", from));

            lock (session.Store)
            {
                Assert.Single(session.Store.ChatGroups, g => g.GroupName == "Night Shift");
                var group = session.Store.ChatGroups.Single(g => g.GroupName == "Night Watch");
                Assert.Equal(James, group.OwnerId);
                Assert.Equal(new[] { Aisha, James, Maria }.OrderBy(id => id), group.Members.Select(m => m.Id).OrderBy(id => id));
                Assert.StartsWith("http://127.0.0.1:10000/", group.GroupImage);
            }
            aisha.WaitHeard("NewChatGroup", "Night Watch");
        }

        [Fact]
        public void J17_AGroupFromTheListTakesATextAPhotoAndANewMemberAndShowsWhatArrives()
        {
            using var session = new AppSession();
            using var aisha = new Officer(session, "aisha.khan@metro.police", "FieldTwo#2", Aisha);
            using var james = new Officer(session, "james.carter@metro.police", "FieldOne#1", null);
            james.Post("CreateChatGroup", new { UserId = James, GroupName = "Night Shift" });
            james.Post("AddMembersToGroup", new { UserId = James, GroupName = "Night Shift", Members = new[] { Aisha, Maria } });
            OpenChat(session);
            session.Do("tap Groups").Do("wait Night Shift").Do("tap Night Shift").Do("wait Add Member")
                .Do("type Type a message Briefing at 0600").Do("tap Send");
            Until(session, s => s.GroupMessages.Any(m => m.SenderId == James && m.Content == "Briefing at 0600"));
            session.Do("sleep 1000");

            int from = session.Transcript.Length;
            session.Do("file " + Photo()).Do("tap Camera");
            session.WaitFor("?: (photo ", from);
            aisha.Post("SendGroupMessage", new { UserId = Aisha, GroupName = "Night Shift", MessageContent = "On my way" });
            session.WaitFor("Aisha Khan: On my way", from);

            from = session.Transcript.Length;
            session.Do("tap Add Member").Do("wait addButton").Do("pick agentStatusComboBox 2").Do("wait Tom Becker")
                .Do("pick membersList 2").Do("tap addButton");
            session.WaitFor("James Carter, Aisha Khan, Maria Lopez, Tom Becker\n", from);

            lock (session.Store)
            {
                var group = session.Store.ChatGroups.Single(g => g.GroupName == "Night Shift");
                Assert.Contains(group.Members, m => m.Id == Tom);
                var mine = session.Store.GroupMessages.Where(m => m.ChatGroupId == group.Id && m.SenderId == James).Select(m => m.Content).ToList();
                Assert.Equal("Briefing at 0600", mine[0]);
                Assert.StartsWith("http://127.0.0.1:10000/", mine[1]);
            }
            aisha.WaitHeard("RecieveGroupChatMessage", "Briefing at 0600");
            aisha.WaitHeard("NewChatGroup", "Tom Becker");
        }

        [Fact]
        public void J18_GroupInfoRenamesAddsAndRemovesMembersHandsOverAdminOnLeavingAndDeletes()
        {
            using var session = new AppSession();
            using var aisha = new Officer(session, "aisha.khan@metro.police", "FieldTwo#2", Aisha);
            using var james = new Officer(session, "james.carter@metro.police", "FieldOne#1", null);
            foreach (var name in new[] { "Night Shift", "Evidence Team" })
            {
                james.Post("CreateChatGroup", new { UserId = James, GroupName = name });
                james.Post("AddMembersToGroup", new { UserId = James, GroupName = name, Members = new[] { Aisha, Maria } });
            }
            OpenChat(session);
            session.Do("tap Groups").Do("wait Night Shift").Do("tap Night Shift").Do("wait Add Member").Do("tap Members")
                .Do("wait Exit Group").Do("tap Edit").Do("wait Save").Do("file " + Photo()).Do("tap CameraIcon")
                .Do("wait profilePictureButton").Do("type Type Group Name Night Watch");
            int from = session.Transcript.Length;
            session.Do("tap Save");
            session.WaitFor("Night Watch", session.WaitFor("--- Group Info ---", from));
            aisha.WaitHeard("UpdateChatGroup", "Night Watch");

            from = session.Transcript.Length;
            session.Do("tap Add Participants").Do("wait addButton").Do("pick agentStatusComboBox 2").Do("wait Tom Becker")
                .Do("pick membersList 2").Do("tap addButton");
            session.WaitFor("4 Participants", from);
            from = session.Transcript.Length;
            session.Do("tap Remove Maria");
            session.WaitFor("3 Participants", from);
            aisha.WaitHeard("RemoveMemberFromGroup", "Maria Lopez");

            from = session.Transcript.Length;
            session.Do("tap Exit Group").Do("answer OK");
            session.WaitFor("[0] Evidence Team", session.WaitFor("--- CHAT ---", from));
            aisha.WaitHeard("ChangeAdmin", "Aisha Khan");
            aisha.WaitHeard("LeftFromChatGroup", "James Carter");
            lock (session.Store)
            {
                var group = session.Store.ChatGroups.Single(g => g.GroupName == "Night Watch");
                Assert.StartsWith("http://127.0.0.1:10000/", group.GroupImage);
                Assert.Equal(Aisha, group.OwnerId);
                Assert.Equal(new[] { Aisha, Tom }.OrderBy(id => id), group.Members.Select(m => m.Id).OrderBy(id => id));
            }

            from = session.Transcript.Length;
            session.Do("tap Evidence Team").Do("wait Add Member").Do("tap Members").Do("wait Delete Group")
                .Do("tap Delete Group").Do("answer OK");
            session.WaitFor("--- CHAT ---", from);
            Until(session, s => !s.ChatGroups.Any(g => g.GroupName == "Evidence Team"));
            aisha.WaitHeard("DeleteGroup", "");
        }

        /// <summary>Logs James in, goes on duty and opens the chat page from the Comms tab.</summary>
        private static void OpenChat(AppSession session)
        {
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();
            session.Do("pick tabs 3").Do("wait Report a Bug").Do("tap Chat").Do("wait You have no conversations");
        }

        private static void Until(AppSession session, Func<Store, bool> holds, int seconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                lock (session.Store)
                {
                    if (holds(session.Store))
                    {
                        return;
                    }
                }
                if (DateTime.UtcNow > until)
                {
                    throw new TimeoutException("The server did not come to hold what the job should leave. The app printed:\n" + session.Transcript);
                }
                Thread.Sleep(100);
            }
        }

        private static string Photo()
        {
            var path = Path.Combine(Path.GetTempPath(), "torrerio-j13-photo.jpg");
            File.WriteAllBytes(path, Convert.FromBase64String(
                "/9j/4AAQSkZJRgABAQEASABIAAD/2wBDAP//////////////////////////////////////////////////////////////////////////////////////wgALCAABAAEBAREA/8QAFBABAAAAAAAAAAAAAAAAAAAAAP/aAAgBAQABPxA="));
            return path;
        }

        /// <summary>An officer logged in to the same server over REST and, when listening, on the hub as the app joins it.</summary>
        private sealed class Officer : IDisposable
        {
            private readonly HttpClient http = new HttpClient();
            private readonly HubConnection hub;
            private readonly List<string> heard = new List<string>();

            public Officer(AppSession session, string email, string password, Guid? listenAs)
            {
                string baseUrl = CaptinServerApp.BaseUrl(session.Server);
                http.BaseAddress = new Uri(baseUrl);
                var login = JObject.Parse(http.GetStringAsync($"api/account/login?email={Uri.EscapeDataString(email)}&password={Uri.EscapeDataString(password)}").Result);
                http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", (string)login["AuthToken"]);
                if (listenAs == null)
                {
                    return;
                }
                hub = new HubConnectionBuilder().WithUrl(baseUrl + "Hubs/captinHub").Build();
                foreach (var method in new[] { "NewChatGroup", "RecieveGroupChatMessage", "UpdateChatGroup", "RemoveMemberFromGroup", "LeftFromChatGroup", "ChangeAdmin", "DeleteGroup" })
                {
                    hub.On<System.Text.Json.JsonElement>(method, e => { lock (heard) heard.Add(method + " " + e.GetRawText()); });
                }
                hub.StartAsync().Wait();
                hub.InvokeAsync("JoinHub", listenAs.ToString()).Wait();
            }

            public JToken Post(string route, object body)
            {
                var response = http.PostAsync("api/" + route, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
                string text = response.Content.ReadAsStringAsync().Result;
                Assert.True(response.IsSuccessStatusCode, route + ": " + text);
                return JToken.Parse(text);
            }

            public void WaitHeard(string method, string text)
            {
                var until = DateTime.UtcNow.AddSeconds(15);
                while (DateTime.UtcNow < until)
                {
                    lock (heard)
                    {
                        if (heard.Any(h => h.StartsWith(method + " ") && h.Contains(text)))
                        {
                            return;
                        }
                    }
                    Thread.Sleep(100);
                }
                lock (heard)
                {
                    throw new TimeoutException($"The hub did not bring {method} with \"{text}\"; it brought:\n" + string.Join("\n", heard));
                }
            }

            public void Dispose()
            {
                hub?.DisposeAsync().AsTask().Wait();
                http.Dispose();
            }
        }
    }
}
