/*
 * Tests the incident home after login and going on duty: which tabs appear, the notification
 * badge, location sharing, and the live refresh when a commander posts a brief update over HTTP.
 * It also checks that the brief prints its header, pictures and updates in order. The last test
 * covers the notification page, which marks notifications seen, reloads when a chat arrives, opens
 * the team and clears everything. Each test mixes screen checks on the transcript with store reads
 * through Read or Until, and with server calls through Call using a token from Token.
 */
using System;
using System.Linq;
using System.Net.Http;
using Xunit;
using CaptinServer;
using ZaltaTo.Captin.Models.Brief;

namespace TORRERIO.Tests
{
    /// <summary>
    /// Jobs J6 (incident home), J7 (read the brief) and J22 (notifications), from the login on.
    /// </summary>
    public class Jobs10HomeTests
    {
        /// <summary>
        /// The seeded brief that the commander's update is attached to.
        /// </summary>
        private static readonly Guid Brief = new Guid("0f000000-0000-4000-8000-000000000001");

        [Fact]
        public void HomeShowsPermittedTabsCountsNotificationsSharesLocationAndRefreshesOnABriefAddedOnTheServer()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            int home = session.GoOnDuty();
            // The tab row as printed, listing the tabs this officer may open.
            session.WaitFor("Tabs: <BriefIcon> | TeamIcon | MapIcon | CommunicationIcon", home);
            // One unseen notification is seeded, so the badge starts at 1.
            session.WaitFor("badge: 1", home);
            // Polls the store until the officer's latitude equals the position the app sends, an
            // exact double comparison.
            session.Until(s => s.Officer(Seed.James).Agent.Location.Latitude == 38.8977, "the officer's position reached the server", 10);

            // The commander adds an update to the brief through the server; the hub tells the officer's home.
            string token = session.Token("maria.lopez@metro.police", "Commander#1");
            int from = session.Transcript.Length;
            // The route comes from the server app's route table; the leading slash is trimmed so
            // the path is relative, and the query names the commander as creator.
            session.Call(token, HttpMethod.Put, CaptinServerApp.Route("CreateBriefUpdate").TrimStart('/') + "?creatorId=" + Seed.Maria,
                new BriefUpdate { BriefId = Brief, Title = "Suspect van found", Text = "The grey van was found burnt out on NW Yeon Ave." });

            // The hub push first raises an alert, which must be answered before the home
            // refreshes.
            session.WaitFor("The brief has been updated.", from);
            session.Do("answer Ok");
            session.WaitFor("The grey van was found burnt out on NW Yeon Ave.", from);
            session.WaitFor("badge: 2", from);
            // The update added one notification, so the store now holds two unseen, uncleared ones
            // for the officer, matching badge 2.
            Assert.Equal(2, session.Read(s => s.Notifications.Count(n => n.AgentId == Seed.James && !n.IsSeen && !n.IsCleared)));
        }

        [Fact]
        public void BriefShowsTheIncidentsMarqueeHeaderPicturesWithCaptionsAndUpdates()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            int home = session.GoOnDuty();
            session.WaitFor("( Riverside Warehouse Fire ) (disabled)", home);
            int header = session.WaitFor("Digital briefing", home);
            int picture = session.WaitFor("North side of the warehouse", header);
            // Each wait starts after the previous match, so the header, then the picture caption,
            // then updates 0 and 1 must appear in that order.
            int update = session.WaitFor("[0] Fire at the Riverside storage warehouse", picture);
            session.WaitFor("[1] Fire department confirms an accelerant", update);
        }

        [Fact]
        public void BellListsTheOfficersNotificationsOpensTheTeamAndClearsThemOnTheServer()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            // The inner GoOnDuty returns the home position that the badge wait starts from.
            session.WaitFor("badge: 1", session.GoOnDuty());
            int page = session.Transcript.Length;
            session.Do("tap EmptyNotificationIcon");
            session.WaitFor("--- NotificationPage ---", page);
            int item = session.WaitFor("Assigned to Team Alpha", page);
            // Opening the list marks every one of the officer's notifications as seen on the
            // server.
            session.Until(s => s.Notifications.Where(n => n.AgentId == Seed.James).All(n => n.IsSeen), "the notifications are marked seen", 10);
            // No "( Yes )" button is printed after the listed item.
            Assert.DoesNotContain("( Yes )", session.Transcript.Substring(item));

            // A chat notification that arrives with the list open reloads it: the server's two notifications, once each.
            int arrived = session.Transcript.Length;
            session.Call(session.Token("aisha.khan@metro.police", "FieldTwo#2"), HttpMethod.Post, "api/SendChatMessage",
                new { UserId = Seed.Aisha, RecipientId = Seed.James, MessageContent = "Gate is locked" });
            session.WaitFor("Notification Arrived", arrived);
            session.Do("answer Ok");
            // The new chat notification is listed at index 0 and the older one at index 1, each
            // found after the previous wait.
            item = session.WaitFor("[1] Assigned to Team Alpha", session.WaitFor("[0] Chat message from Aisha Khan", arrived));
            // The sleep and the echoed wait give a second reload time to happen; no "[2]" after
            // the arrival shows the list was not doubled.
            session.Do("sleep 1000").Do("wait NOTIFICATION");
            session.WaitFor("> wait NOTIFICATION", item);
            Assert.DoesNotContain("[2]", session.Transcript.Substring(arrived));

            // Tapping the item opens the team page, and going back returns to the list.
            session.Do("tap Assigned to Team Alpha");
            int team = session.WaitFor("--- Teams ---", item);
            session.WaitFor("Aisha Khan", team);
            session.Do("back");
            int list = session.WaitFor("--- NotificationPage ---", team);

            session.Do("tap Clear All Messages");
            session.WaitFor("No notifications found", list);
            // Clearing empties the list on screen, and the store shows every one of the officer's
            // notifications cleared.
            session.Until(s => s.Notifications.Where(n => n.AgentId == Seed.James).All(n => n.IsCleared), "the notifications are cleared on the server", 10);
        }
    }
}
