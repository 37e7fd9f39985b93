/*
 * Tests the team tab, officer profiles and the lead's group chat, the incident map with its
 * hub-driven redraws, and the directory with status filters, search, chat, dialling and call mode.
 * Server calls made with other officers' tokens change state while the app is open, and the tests
 * then wait for the screen to follow. Screen cuts the transcript from a position up to the next
 * echoed command, so a "does not contain" assertion covers only one printed screen.
 */
using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace TORRERIO.Tests
{
    /// <summary>
    /// J11 my team, J12 the incident map, J13 the directory: each from the login page, through the screen, against the server stand-in.
    /// </summary>
    public class Jobs12TeamTests
    {
        [Fact]
        public void J11_TheTeamTabListsTheTeamAndTheLeadsTeamIconOpensItsGroupChat()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();
            int from = session.Transcript.Length;
            // The Team button is tapped on the leads tab, once the seeded lead is listed.
            session.Do("pick tabs 1").Do("wait Witness saw a grey van").Do("tap Team");
            int team = session.WaitFor("Officers Team List", from);
            session.WaitFor("Aisha Khan", team);

            session.Do("tap Aisha Khan");
            int profile = session.WaitFor("--- OfficerProfilePage ---", team);
            session.WaitFor("Officer, Metro Police Department", profile);

            from = session.Transcript.Length;
            // Goes back, switches to Leads and taps the lead's group chat icon, which opens the
            // team's chat.
            session.Do("back").Do("wait Officers Team List").Do("tap Leads").Do("wait Witness saw a grey van").Do("tap groupChat");
            session.WaitFor("--- Team Alpha ---", from);

            var alpha = session.Store.Teams.Single(t => t.Descriptor == "Team Alpha");
            var group = session.Store.ChatGroups.Single(g => g.GroupName == "Team Alpha");
            // The chat group is tied to the team, owned by the officer who opened it, and its
            // members are a subset of the team's agents.
            Assert.Equal(alpha.Id, group.InvestigativeTeamId);
            Assert.Equal(Seed.James, group.OwnerId);
            Assert.Subset(group.Members.Select(m => m.Id).ToHashSet(), alpha.AgentIds.ToHashSet());
        }

        [Fact]
        public void J12_TheMapShowsOfficersLeadsAreasAndSelfAndFollowsTheHub()
        {
            using var session = new AppSession();
            string aisha = session.Token("aisha.khan@metro.police", "FieldTwo#2");
            // A second officer is marked online through the API before the map opens, so her
            // marker is drawn.
            session.Call(aisha, HttpMethod.Get, $"api/UpdateAgentOnlineStatus?agentId={Seed.Aisha}&isOnline=true");
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();

            int from = session.Transcript.Length;
            session.Do("pick tabs 2");
            int map = session.WaitFor("Map centred on", from);
            session.WaitFor("Aisha Khan @ 45.5222, -122.674", map);
            session.WaitFor("Witness saw a grey van @ 45.5301, -122.6822", map);
            session.WaitFor("Search area North @ 45.53, -122.6818", map);
            session.WaitFor("(Self) @ ", map);
            // The seeded search area is drawn as an outline of 4 points.
            session.WaitFor("area outline of 4 points", map);

            // Aisha's phone reports a new position; the hub moves her marker.
            from = session.Transcript.Length;
            session.Call(aisha, HttpMethod.Put, "api/UpdateAgentLocation",
                new { Latitude = 45.5262, Longitude = -122.6711, AgentId = Seed.Aisha, TimestampUTC = DateTime.UtcNow });
            // After the location call, the hub moves the marker, and the store holds the new
            // latitude.
            session.WaitFor("Aisha Khan @ 45.5262, -122.6711", from);
            Assert.Equal(45.5262, session.Store.Officers[Seed.Aisha].Agent.Location.Latitude);

            // The commander draws a new area; the hub redraws the map with it.
            from = session.Transcript.Length;
            string maria = session.Token("maria.lopez@metro.police", "Commander#1");
            session.Call(maria, HttpMethod.Post, "api/CreateMapArea", new
            {
                Name = "Search area South",
                IncidentId = Seed.Incident,
                CenterPoint = new { Latitude = 45.52, Longitude = -122.68 },
                Points = new[]
                {
                    new { Latitude = 45.521, Longitude = -122.681 }, new { Latitude = 45.521, Longitude = -122.679 },
                    new { Latitude = 45.519, Longitude = -122.679 },
                },
            });
            // The new area has 3 points, so a 3-point outline is expected beside it.
            session.WaitFor("Search area South @ 45.52, -122.68", from);
            session.WaitFor("area outline of 3 points", from);
            // The incident now has two areas: the seeded one and this one.
            Assert.Equal(2, session.Store.MapAreas.Count(a => a.IncidentId == Seed.Incident));

            // Aisha goes off duty; the hub takes her marker off the map.
            from = session.Transcript.Length;
            // The reason goes in the query, and the body is the current UTC time.
            session.Call(aisha, HttpMethod.Put, $"api/DeactivateAgent?agentId={Seed.Aisha}&otherReason=Shift%20ended", DateTime.UtcNow);
            int redrawn = session.WaitFor("Map centred on", from);
            // Only the first redraw after the call is searched, and the off-duty officer's name is
            // absent from it.
            Assert.DoesNotContain("Aisha Khan", Screen(session, redrawn));
            Assert.False(session.Store.Officers[Seed.Aisha].OnDuty);
        }

        [Fact]
        public void J13_TheDirectoryListsByStatusAndSearchOpensTheProfileAndChatAndCallModeDials()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();
            int from = session.Transcript.Length;
            session.Do("pick tabs 3").Do("wait Directory").Do("tap Directory");
            // The first entry under the default status is the commander, who the store shows on
            // duty.
            int directory = session.WaitFor("[0] Maria Lopez", from);
            Assert.True(session.Store.Officers.Values.Single(o => o.Agent.FirstName == "Maria").OnDuty);

            from = session.Transcript.Length;
            session.Do("pick agentStatusComboBox 1");
            // Each status index reorders the list; the waits chain so the listed entries keep this
            // order.
            session.WaitFor("[1] Tom Becker", session.WaitFor("[0] Aisha Khan", from));
            from = session.Transcript.Length;
            session.Do("pick agentStatusComboBox 2");
            session.WaitFor("[2] Tom Becker", session.WaitFor("[1] Maria Lopez", from));

            from = session.Transcript.Length;
            session.Do("type Search aisha");
            int search = session.WaitFor("Search: [aisha]", from);
            // The search field echoes the typed text, and the screen printed at that point no
            // longer lists the commander.
            Assert.DoesNotContain("Maria Lopez", Screen(session, search));

            session.Do("tap Aisha Khan");
            int profile = session.WaitFor("--- OfficerProfilePage ---", search);
            session.WaitFor("Officer, Metro Police Department", profile);
            session.Do("tap Chat");
            session.WaitFor("--- PrivateChatPage ---", profile);
            from = session.Transcript.Length;
            session.Do("back").Do("wait OFFICER PROFILE").Do("tap Call");
            // Tapping Call on the profile dials the officer's number.
            session.WaitFor("[dial] +1 503 555 0103", from);

            // Call mode: a tap on an officer dials the number.
            from = session.Transcript.Length;
            // Backs out twice to the page showing "Report a Bug", turns on call mode and taps the
            // commander, whose stored number must be dialled.
            session.Do("back").Do("wait DIRECTORY").Do("back").Do("wait Report a Bug").Do("tap Call").Do("wait Maria Lopez").Do("tap Maria Lopez");
            session.WaitFor("[dial] " + session.Store.Officers.Values.Single(o => o.Agent.FirstName == "Maria").Agent.CellPhone, from);
        }

        // The screen printed at a transcript position (up to the next command).
        private static string Screen(AppSession session, int at)
        {
            string text = session.Transcript;
            // Printed commands start on a new line with "> ", so the screen ends just before that.
            // For example, with at 10 and the next command at 50, the result is Substring(10, 40);
            // with no later command, it is the rest of the transcript.
            int end = text.IndexOf("\n> ", at, StringComparison.Ordinal);
            return end < 0 ? text.Substring(at) : text.Substring(at, end - at);
        }
    }
}
