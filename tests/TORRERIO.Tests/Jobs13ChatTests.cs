/*
 * Runs the chat features end to end. The app's officer logs in through the screens and goes on
 * duty, while a second officer acts on the same server through its REST routes and listens on its
 * hub; in some tests a REST login for the app's own officer also sets up groups before the app
 * opens them. Screen effects are checked in the session's transcript, server effects in its store,
 * and pushed events in what the Officer helper recorded. Photos are expected to land in the blob
 * storage, so message contents and group images must start with its address. OpenChat and
 * AttachTwoPhotos hold steps that several tests repeat.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using CaptinServer;
using Microsoft.AspNetCore.SignalR.Client;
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
        [Fact]
        public void J14_AProfileChatSendsATextAndAPhotoShowsTheReplyFromTheHubAndClearsTheUnreadCount()
        {
            using var session = new AppSession();
            // The second officer logs in over REST and joins the hub under a seeded id, so events
            // raised by the app's actions reach that officer.
            using var aisha = new Officer(session, "aisha.khan@metro.police", "FieldTwo#2", Seed.Aisha);
            OpenChat(session);
            // A message from Aisha lists her chat with the server's unread count (it colours her name).
            int listed = session.Transcript.Length;
            // Sent before any chat is open, this message must list its sender at index 0 of the
            // chats list, followed by its text.
            aisha.Post("SendChatMessage", new { UserId = Seed.Aisha, RecipientId = Seed.James, MessageContent = "Are you on duty?" });
            session.WaitFor("Are you on duty?", session.WaitFor("[0] Aisha Khan", listed));
            // After that single post the server counts exactly one unread message for the pair;
            // the token comes from a separate REST login as the app's officer.
            Assert.Equal("1", session.Call(session.Token("james.carter@metro.police", "FieldOne#1"), HttpMethod.Get,
                $"api/GetUnreadChatCount?senderId={Seed.James}&recipientId={Seed.Aisha}"));
            // The status filter is switched before the second officer is awaited in the directory,
            // and the chat is then opened from that officer's profile.
            session.Do("tap Directory").Do("wait Maria Lopez").Do("pick agentStatusComboBox 2").Do("wait Aisha Khan")
                .Do("tap Aisha Khan").Do("wait OFFICER PROFILE").Do("tap Chat").Do("wait Type a message")
                .Do("type Type a message Meet at the north gate").Do("tap Send");
            session.Until(s => s.ChatMessages.Any(m => m.SenderId == Seed.James && m.Content == "Meet at the north gate"), "James's text in the chat");
            session.Do("sleep 1000"); // the chat takes a photo only once the text's send has ended

            // a photo taken with a text still typed is uploaded, and the text stays in the box
            int from = session.Transcript.Length;
            // The queued file is what the next Camera tap takes, while the typed text is left
            // unsent in the box.
            session.Do("type Type a message Gate code 4411").Do("file " + AppSession.Photo()).Do("tap Camera");
            session.WaitFor("Type a message: [Gate code 4411]", session.WaitFor("?: (photo ", from));
            // The photo is sent to the other officer as a message whose content is the blob's
            // address.
            session.Until(s => s.ChatMessages.Any(m => m.SenderId == Seed.James && m.RecipientId == Seed.Aisha && m.Content.StartsWith("http://127.0.0.1:10000/")),
                "James's photo to Aisha, uploaded to the blob storage");

            // two photos picked at once from the device are both sent
            AttachTwoPhotos(session);
            // Three photo messages in all: the camera photo plus the two picked ones. The earlier
            // text does not count because it does not start with the blob address.
            session.Until(s => s.ChatMessages.Count(m => m.SenderId == Seed.James && m.Content.StartsWith("http://127.0.0.1:10000/")) == 3,
                "James's camera photo and the two picked photos to Aisha");
            session.Do("sleep 1000");

            from = session.Transcript.Length;
            aisha.Post("SendChatMessage", new { UserId = Seed.Aisha, RecipientId = Seed.James, MessageContent = "Copy that, James" });
            // The reply pushed through the hub shows in the chat that is still open.
            session.WaitFor("?: Copy that, James", from);
            // The open chat reads the reply: unread and notified no more.
            session.Until(s => s.ChatMessages.Where(m => m.SenderId == Seed.Aisha).All(m => !s.UnreadChatMessages.Contains(m.Id))
                && s.Notifications.Where(n => n.AgentId == Seed.James && n.RecipientId == Seed.Aisha).All(n => n.IsSeen), "Aisha's reply read and its notification seen");

            // The recent chats list now holds the conversation, with its last message.
            from = session.Transcript.Length;
            session.Do("back").Do("back").Do("tap Chats");
            session.WaitFor("Copy that, James", session.WaitFor("[0] Aisha Khan", from));

            // Opened again from the list, the chat shows the earlier messages.
            from = session.Transcript.Length;
            session.Do("tap Aisha Khan");
            // The nested waits require the history in this order: the first incoming message, then
            // the app officer's text, then the reply.
            session.WaitFor("Aisha Khan: Copy that, James", session.WaitFor("?: Meet at the north gate", session.WaitFor("Aisha Khan: Are you on duty?", from)));
        }

        [Fact]
        public void J14_AChatTheOtherOfficerBeginsShowsEachOfHerMessagesAndTakesTheReply()
        {
            using var session = new AppSession();
            using var aisha = new Officer(session, "aisha.khan@metro.police", "FieldTwo#2", Seed.Aisha);
            OpenChat(session);
            int from = session.Transcript.Length;
            session.Do("tap Directory").Do("wait Maria Lopez").Do("pick agentStatusComboBox 2").Do("wait Aisha Khan")
                .Do("tap Aisha Khan").Do("wait OFFICER PROFILE").Do("tap Chat");
            session.WaitFor("--- PrivateChatPage ---", from);
            session.Do("sleep 1000"); // the empty history has loaded

            // Each message is awaited before the next one is posted, so each arrival must show as
            // its own line in the open chat.
            aisha.Post("SendChatMessage", new { UserId = Seed.Aisha, RecipientId = Seed.James, MessageContent = "Anyone at the gate?" });
            session.WaitFor("?: Anyone at the gate?", from);
            aisha.Post("SendChatMessage", new { UserId = Seed.Aisha, RecipientId = Seed.James, MessageContent = "Second from Aisha" });
            session.WaitFor("?: Second from Aisha", from);
            session.Do("type Type a message On my way").Do("tap Send");
            // The reply typed after both arrivals reaches the server addressed to the other
            // officer.
            session.Until(s => s.ChatMessages.Any(m => m.SenderId == Seed.James && m.RecipientId == Seed.Aisha && m.Content == "On my way"), "James's reply to Aisha");
        }

        [Fact]
        public void J16_TheGroupsAddButtonRefusesATakenNameThenCreatesTheGroupWithAPictureAndOpensIt()
        {
            using var session = new AppSession();
            using var aisha = new Officer(session, "aisha.khan@metro.police", "FieldTwo#2", Seed.Aisha);
            // The taken name is created over REST before the app opens the chat, so the refusal
            // further down comes from an existing group on the server.
            aisha.Post("CreateChatGroup", new { UserId = Seed.Aisha, GroupName = "Night Shift" });
            OpenChat(session);
            // Two members are picked from the filtered list and a photo is taken for the group;
            // the typed name differs from the existing one only in letter case.
            session.Do("tap Groups").Do("wait You have no groups").Do("tap addGroupButton").Do("wait Maria Lopez")
                .Do("pick agentStatusComboBox 2").Do("wait Aisha Khan").Do("pick membersList 0").Do("pick membersList 1")
                .Do("tap createGroupButton").Do("wait Group Participants").Do("file " + AppSession.Photo()).Do("tap CameraIcon")
                .Do("wait profilePictureButton").Do("type Type Group Name night shift");

            int from = session.Transcript.Length;
            session.Do("tap createButton");
            // The lower-case name is refused as already existing, so this test expects the check
            // to ignore letter case.
            session.WaitFor("Group name already exists.", from);
            session.Do("answer OK").Do("type Type Group Name Night Watch"); // the picture, uploaded by the refused try, is kept
            session.WaitFor("( BackArrowIcon )\n", session.WaitFor("Type Group Name: [Night Watch]", from)); // enabled again once the refusal has ended
            session.Do("tap createButton");
            // Creating opens the new group, whose header lists the creator followed by both picked
            // members.
            session.WaitFor("James Carter, Aisha Khan, Maria Lopez", session.WaitFor("--- Night Watch ---", from));
            from = session.Transcript.Length;
            session.Do("back");
            session.WaitFor("[0] Night Watch", session.WaitFor("--- CHAT ---", from));

            lock (session.Store)
            {
                // The refused try did not create a second group under the taken name.
                Assert.Single(session.Store.ChatGroups, g => g.GroupName == "Night Shift");
                var group = session.Store.ChatGroups.Single(g => g.GroupName == "Night Watch");
                Assert.Equal(Seed.James, group.OwnerId);
                // Members are compared after sorting, because their stored order is not what is
                // being checked.
                Assert.Equal(new[] { Seed.Aisha, Seed.James, Seed.Maria }.OrderBy(id => id), group.Members.Select(m => m.Id).OrderBy(id => id));
                Assert.StartsWith("http://127.0.0.1:10000/", group.GroupImage);
                // The stored image is a blob address without a query, so no signature is kept with
                // the group.
                Assert.DoesNotContain("?", group.GroupImage);
            }
            // As a member, the second officer is told of the new group through the hub.
            aisha.WaitHeard("NewChatGroup", "Night Watch");
        }

        [Fact]
        public void J17_AGroupFromTheListTakesATextAPhotoAndANewMemberAndShowsWhatArrives()
        {
            using var session = new AppSession();
            using var aisha = new Officer(session, "aisha.khan@metro.police", "FieldTwo#2", Seed.Aisha);
            using var james = new Officer(session, "james.carter@metro.police", "FieldOne#1", null);
            james.Post("CreateChatGroup", new { UserId = Seed.James, GroupName = "Night Shift" });
            // The group is set up over REST as the app's own officer, who needs no hub connection
            // for this.
            james.Post("AddMembersToGroup", new { UserId = Seed.James, GroupName = "Night Shift", Members = new[] { Seed.Aisha, Seed.Maria } });
            james.Post("CreateChatGroup", new { UserId = Seed.James, GroupName = "Day Shift" }); // listed first: Night Shift is the second
            OpenChat(session);
            int from = session.Transcript.Length;
            session.Do("tap Groups").Do("wait Night Shift").Do("tap Night Shift").Do("wait Add Member");
            session.WaitFor("--- Night Shift ---", from);
            // a message for the open group moves it to the top of the list, which still knows it as the open one
            aisha.Post("SendGroupMessage", new { UserId = Seed.Aisha, GroupName = "Night Shift", MessageContent = "On my way" });
            session.WaitFor("Aisha Khan: On my way", from);
            session.Do("type Type a message Briefing at 0600").Do("tap Send");
            session.Until(s => s.GroupMessages.Any(m => m.SenderId == Seed.James && m.Content == "Briefing at 0600"), "James's text in the group");
            session.Do("sleep 1000");

            // a photo taken with a text still typed is uploaded, and the text stays in the box
            from = session.Transcript.Length;
            session.Do("type Type a message Gate code 4411").Do("file " + AppSession.Photo()).Do("tap Camera");
            session.WaitFor("Type a message: [Gate code 4411]", session.WaitFor("?: (photo ", from));

            // two photos picked at once from the device are both sent
            AttachTwoPhotos(session);
            session.Until(s => s.GroupMessages.Count(m => m.SenderId == Seed.James && m.Content.StartsWith("http://127.0.0.1:10000/")) == 3,
                "James's camera photo and the two picked photos in the group");
            session.Do("sleep 1000");

            from = session.Transcript.Length;
            session.Do("tap Add Member").Do("wait TickIcon").Do("pick agentStatusComboBox 2").Do("wait Tom Becker")
                .Do("pick membersList 2").Do("tap addButton");
            // The trailing newline makes sure no further name follows the added member in the
            // participants line.
            session.WaitFor("James Carter, Aisha Khan, Maria Lopez, Tom Becker\n", from);

            lock (session.Store)
            {
                var group = session.Store.ChatGroups.Single(g => g.GroupName == "Night Shift");
                Assert.Contains(group.Members, m => m.Id == Seed.Tom);
                var mine = session.Store.GroupMessages.Where(m => m.ChatGroupId == group.Id && m.SenderId == Seed.James).Select(m => m.Content).ToList();
                // The store's order puts the text before the first photo, since the text was sent
                // first.
                Assert.Equal("Briefing at 0600", mine[0]);
                Assert.StartsWith("http://127.0.0.1:10000/", mine[1]);
            }
            aisha.WaitHeard("RecieveGroupChatMessage", "Briefing at 0600");
            // The member change reaches the second officer as a group event whose payload names
            // the added member.
            aisha.WaitHeard("NewChatGroup", "Tom Becker");

            // back on the list, the other group holds none of it
            from = session.Transcript.Length;
            session.Do("back");
            // The open group now sits at index 0. The other group's entry must be followed by a
            // line that begins with an opening parenthesis, not by one of the texts sent here.
            session.WaitFor("[1] Day Shift\n    (", session.WaitFor("[0] Night Shift", from));
            from = session.Transcript.Length;
            session.Do("tap Day Shift").Do("wait Add Member");
            int page = session.WaitFor("--- Day Shift ---", from);
            // Only the transcript between this group's header and its Send button is searched, so
            // texts shown earlier for the other group cannot fail the check.
            Assert.DoesNotContain("Briefing at 0600", session.Transcript.Substring(page, session.WaitFor("( Send )", page) - page));
        }

        [Fact]
        public void J18_GroupInfoRenamesAddsAndRemovesMembersHandsOverAdminOnLeavingAndDeletes()
        {
            using var session = new AppSession();
            using var aisha = new Officer(session, "aisha.khan@metro.police", "FieldTwo#2", Seed.Aisha);
            using var james = new Officer(session, "james.carter@metro.police", "FieldOne#1", null);
            // Both groups get the same two members, so after leaving one of them the other is
            // still listed.
            foreach (var name in new[] { "Night Shift", "Evidence Team" })
            {
                james.Post("CreateChatGroup", new { UserId = Seed.James, GroupName = name });
                james.Post("AddMembersToGroup", new { UserId = Seed.James, GroupName = name, Members = new[] { Seed.Aisha, Seed.Maria } });
            }
            OpenChat(session);
            session.Do("tap Groups").Do("wait Night Shift").Do("tap Night Shift").Do("wait Add Member").Do("tap Members")
                .Do("wait Exit Group").Do("tap Edit").Do("wait Save").Do("file " + AppSession.Photo()).Do("tap CameraIcon")
                .Do("wait profilePictureButton").Do("type Type Group Name Night Watch");
            int from = session.Transcript.Length;
            session.Do("tap Save");
            session.WaitFor("Night Watch", session.WaitFor("--- Group Info ---", from));
            aisha.WaitHeard("UpdateChatGroup", "Night Watch");
            // The picture uploaded by this save is remembered, to check later that a save without
            // a new picture keeps it.
            string picture = session.Read(s => s.ChatGroups.Single(g => g.GroupName == "Night Watch").GroupImage);

            // renamed again without picking a picture, the group keeps the one it has
            session.WaitFor("( Edit )\n", from);
            from = session.Transcript.Length;
            session.Do("tap Edit").Do("wait Save").Do("type Type Group Name Night Owls").Do("tap Save");
            session.WaitFor("Night Owls", session.WaitFor("--- Group Info ---", from));
            aisha.WaitHeard("UpdateChatGroup", "Night Owls");

            from = session.Transcript.Length;
            session.Do("tap Add Participants").Do("wait TickIcon").Do("pick agentStatusComboBox 2").Do("wait Tom Becker")
                .Do("pick membersList 2").Do("tap addButton");
            // Four participants: the owner, the two members and the one just added.
            session.WaitFor("4 Participants", from);
            from = session.Transcript.Length;
            session.Do("tap Remove Maria");
            session.WaitFor("3 Participants", from);
            aisha.WaitHeard("RemoveMemberFromGroup", "Maria Lopez");

            from = session.Transcript.Length;
            session.Do("tap Exit Group");
            // The confirmation names the group under its latest name.
            session.WaitFor("Are you sure you want to exit from group Night Owls?", from);
            session.Do("answer OK");
            // After leaving, the app returns to the chat page, where the remaining group is listed
            // first.
            session.WaitFor("[0] Evidence Team", session.WaitFor("--- CHAT ---", from));
            // WaitHeard scans everything heard so far, so these two checks pass whichever of the
            // events arrived first.
            aisha.WaitHeard("ChangeAdmin", "Aisha Khan");
            aisha.WaitHeard("LeftFromChatGroup", "James Carter");
            lock (session.Store)
            {
                var group = session.Store.ChatGroups.Single(g => g.GroupName == "Night Owls");
                Assert.StartsWith("http://127.0.0.1:10000/", group.GroupImage);
                Assert.Equal(picture, group.GroupImage);
                // Admin passed to the second officer when the owner left, and only that officer
                // and the added member remain.
                Assert.Equal(Seed.Aisha, group.OwnerId);
                Assert.Equal(new[] { Seed.Aisha, Seed.Tom }.OrderBy(id => id), group.Members.Select(m => m.Id).OrderBy(id => id));
            }

            from = session.Transcript.Length;
            session.Do("tap Evidence Team").Do("wait Add Member").Do("tap Members").Do("wait Delete Group")
                .Do("tap Delete Group").Do("answer OK");
            session.WaitFor("--- CHAT ---", from);
            session.Until(s => !s.ChatGroups.Any(g => g.GroupName == "Evidence Team"), "the group Evidence Team deleted");
            // An empty text matches any DeleteGroup event, because every string contains the empty
            // string.
            aisha.WaitHeard("DeleteGroup", "");
        }

        /// <summary>Puts two photos on the device, picks both in the open chat's photo picker and sends them.</summary>
        private static void AttachTwoPhotos(AppSession session)
        {
            // CreateDirectory does nothing if the folder already exists, but File.Copy without
            // overwrite throws if a file of that name is already there, so this can run only once
            // per session.
            Directory.CreateDirectory(Path.Combine(session.AppFiles, "Documents"));
            foreach (string name in new[] { "a.jpg", "b.jpg" })
                File.Copy(AppSession.Photo(), Path.Combine(session.AppFiles, "Documents", name));
            // Both entries of the picker are selected before OK sends them as two photos.
            session.Do("sleep 1000").Do("tap Attach").Do("wait Pick Photos").Do("pick list 0").Do("pick list 1").Do("wait OK").Do("tap OK");
        }

        /// <summary>Logs James in, goes on duty and opens the chat page from the Comms tab.</summary>
        private static void OpenChat(AppSession session)
        {
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();
            // Tab index 3 is the Comms tab; its Report a Bug entry is awaited before Chat is
            // tapped, and the chat page must start with no conversations.
            session.Do("pick tabs 3").Do("wait Report a Bug").Do("tap Chat").Do("wait You have no conversations");
        }

        /// <summary>An officer logged in to the same server over REST and, when listening, on the hub as the app joins it.</summary>
        private sealed class Officer : IDisposable
        {
            private readonly AppSession session;
            private readonly string token;
            private readonly HubConnection hub;
            /// <summary>
            /// Each event the hub delivered, stored as the method name, a space and the raw JSON
            /// payload. It is shared between the hub's handlers and the test thread, so every
            /// access locks it.
            /// </summary>
            private readonly List<string> heard = new List<string>();

            public Officer(AppSession session, string email, string password, Guid? listenAs)
            {
                this.session = session;
                token = session.Token(email, password);
                // Without listenAs the officer only posts: no hub is built, hub stays null, and
                // WaitHeard would time out having heard nothing.
                if (listenAs == null)
                {
                    return;
                }
                hub = new HubConnectionBuilder().WithUrl(CaptinServerApp.BaseUrl(session.Server) + "Hubs/captinHub").Build();
                foreach (var method in new[] { "NewChatGroup", "RecieveGroupChatMessage", "UpdateChatGroup", "RemoveMemberFromGroup", "LeftFromChatGroup", "ChangeAdmin", "DeleteGroup" })
                {
                    // Registers the same recorder for each of the seven group events the tests
                    // wait on; events sent under any other method name are not recorded.
                    hub.On<System.Text.Json.JsonElement>(method, e => { lock (heard) heard.Add(method + " " + e.GetRawText()); });
                }
                // Blocks until the connection is up and joined under listenAs, so events raised by
                // the test's next steps are not missed.
                hub.StartAsync().Wait();
                hub.InvokeAsync("JoinHub", listenAs.ToString()).Wait();
            }

            /// <summary>
            /// Posts the body with this officer's token under the api route and parses the server's
            /// reply as JSON.
            /// </summary>
            public JToken Post(string route, object body) => JToken.Parse(session.Call(token, HttpMethod.Post, "api/" + route, body));

            public void WaitHeard(string method, string text)
            {
                // Polls every 100 ms for at most 15 seconds.
                var until = DateTime.UtcNow.AddSeconds(15);
                while (DateTime.UtcNow < until)
                {
                    lock (heard)
                    {
                        // The trailing space makes the method name match as a whole word, while
                        // the text may appear anywhere in the payload.
                        if (heard.Any(h => h.StartsWith(method + " ") && h.Contains(text)))
                        {
                            return;
                        }
                    }
                    Thread.Sleep(100);
                }
                lock (heard)
                {
                    // The timeout message lists everything heard, read under the lock so that no
                    // event is added while the list is being joined.
                    throw new TimeoutException($"The hub did not bring {method} with \"{text}\"; it brought:\n" + string.Join("\n", heard));
                }
            }

            public void Dispose()
            {
                // hub is null for an officer that does not listen, hence the null-conditional
                // call.
                hub?.DisposeAsync().AsTask().Wait();
            }
        }
    }
}
