using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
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
        private static readonly Guid James = new Guid("0b000000-0000-4000-8000-000000000002");
        private static readonly Guid Maria = new Guid("0b000000-0000-4000-8000-000000000001");
        private static readonly Guid Brief = new Guid("0f000000-0000-4000-8000-000000000001");
        private const string Incident = "0c000000-0000-4000-8000-000000000001";

        private static T Read<T>(AppSession session, Func<Store, T> read)
        {
            lock (session.Store)
            {
                return read(session.Store);
            }
        }

        private static void Until(Func<bool> condition, string what)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condition(), what);
        }

        [Fact]
        public async Task HomeShowsPermittedTabsCountsNotificationsSharesLocationAndRefreshesOnABriefAddedOnTheServer()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            int home = session.GoOnDuty();
            session.WaitFor("Tabs: <BriefIcon> | TeamIcon | MapIcon | CommunicationIcon", home);
            session.WaitFor("badge: 1", home);
            Until(() => Read(session, s => s.Officer(James).Agent.Location.Latitude == 38.8977), "the officer's position reached the server");

            // The commander adds an update to the brief through the server; the hub tells the officer's home.
            using var http = new HttpClient { BaseAddress = new Uri(CaptinServerApp.BaseUrl(session.Server)) };
            var token = JsonConvert.DeserializeObject<UserInfo>(await http.GetStringAsync("api/account/login?email=maria.lopez@metro.police&password=Commander%231")).AuthToken;
            http.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            int from = session.Transcript.Length;
            var body = JsonConvert.SerializeObject(new BriefUpdate { BriefId = Brief, Title = "Suspect van found", Text = "The grey van was found burnt out on NW Yeon Ave." });
            var put = await http.PutAsync(CaptinServerApp.Route("CreateBriefUpdate").TrimStart('/') + "?creatorId=" + Maria, new StringContent(body, Encoding.UTF8, "application/json"));
            Assert.True(put.IsSuccessStatusCode);

            session.WaitFor("The brief has been updated.", from);
            session.Do("answer Ok");
            session.WaitFor("The grey van was found burnt out on NW Yeon Ave.", from);
            session.WaitFor("badge: 2", from);
            Assert.Equal(2, Read(session, s => s.Notifications.Count(n => n.AgentId == James && !n.IsSeen && !n.IsCleared)));
        }

        [Fact]
        public void BriefShowsTheIncidentsBriefOpensAnImageLoadsMoreOnDemandAndOpensTheIncidentReport()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            int home = session.GoOnDuty();
            session.WaitFor("Fire at the Riverside storage warehouse", home);
            session.WaitFor("Fire department confirms an accelerant", home);

            session.Do("tap North side of the warehouse");
            session.WaitFor("--- Image Preview ---", home);
            int back = session.Transcript.Length;
            session.Do("back");
            session.WaitFor("--- TORRERIO ---", back);

            int report = session.Transcript.Length;
            session.Do("tap Incident report");
            session.WaitFor("[open] " + CaptinServerApp.BaseUrl(session.Server) + "reports/incident/" + Incident + ".txt", report);

            // An update the server holds and the page has not shown yet comes with "Load More Briefs".
            Read(session, s =>
            {
                s.Briefs.Single(b => b.Id == Brief).BriefUpdates.Add(new BriefUpdate
                {
                    Id = Guid.NewGuid(), BriefId = Brief, Title = "Road closure", Text = "NW Front Ave stays closed to traffic.",
                    Position = 2, Visible = true, Created = DateTime.UtcNow,
                });
                return true;
            });
            int more = session.Transcript.Length;
            session.Do("tap Load More Briefs");
            session.WaitFor("NW Front Ave stays closed to traffic.", more);
        }

        [Fact]
        public void BellListsTheOfficersNotificationsOpensTheTeamAndClearsThemOnTheServer()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.WaitFor("badge: 1", session.GoOnDuty());
            int page = session.Transcript.Length;
            session.Do("tap EmptyNotificationIcon");
            session.WaitFor("--- NotificationPage ---", page);
            int item = session.WaitFor("Assigned to Team Alpha", page);
            Until(() => Read(session, s => s.Notifications.Where(n => n.AgentId == James).All(n => n.IsSeen)), "the notifications are marked seen");
            Assert.DoesNotContain("( Yes )", session.Transcript.Substring(item));

            session.Do("tap Assigned to Team Alpha");
            int team = session.WaitFor("--- Teams ---", item);
            session.WaitFor("Aisha Khan", team);
            session.Do("back");
            int list = session.WaitFor("--- NotificationPage ---", team);

            session.Do("tap Clear All Messages");
            session.WaitFor("No notifications found", list);
            Until(() => Read(session, s => s.Notifications.Where(n => n.AgentId == James).All(n => n.IsCleared)), "the notifications are cleared on the server");
        }
    }
}
