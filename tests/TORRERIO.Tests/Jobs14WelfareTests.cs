/*
 * Drives the app through three field-officer jobs end to end, each in a fresh AppSession that logs
 * in and goes on duty first. Each step records the transcript length and passes it to WaitFor, so
 * only screen text written after that point can satisfy the wait. Outcomes are then checked in the
 * server's Store, read inside a lock, or in blob storage. The welfare-check test starts each check
 * through the API with the commander's token and polls the store until the officer's answer
 * arrives, so every check runs in the order start, notification, answer, assert.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Azure.Storage.Blobs;
using Newtonsoft.Json.Linq;
using Xunit;
using ZaltaTo.Captin.Models.Feedback;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;

namespace TORRERIO.Tests
{
    /// <summary>
    /// J19 message the incident commander, J20 report a bug, J23 answer an officer welfare check: each from the login page,
    /// through the screen, against the server stand-in (and Azurite for the photos and the voice note).
    /// </summary>
    public class Jobs14WelfareTests
    {
        [Fact]
        public void J19_TheCentreButtonSendsTheIncidentCommanderATextWithAPhotoAndRefusesAnEmptyText()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();

            // Marks the current end of the transcript so that refusal text from earlier output
            // cannot satisfy the wait.
            int from = session.Transcript.Length;
            session.Do("tap ICCommandIcon").Do("wait Comment IC").Do("tap Submit");
            session.WaitFor("Message should not be empty.", from);
            lock (session.Store)
            {
                // A refused empty text must leave no private message from the logged-in officer in
                // the store.
                Assert.DoesNotContain(session.Store.PrivateMessages, m => m.SenderId == Seed.James);
            }

            // Submit is enabled again once the refused command has ended.
            from = session.Transcript.Length;
            // Dismissing the alert ends the refused command; waiting for "( Submit )" followed
            // directly by a newline matches the button line only when no "(disabled)" suffix
            // follows it.
            session.Do("answer Ok");
            session.WaitFor("( Submit )\n", from);
            // The file command supplies a PNG to the picker, and the CloseIcon at index 0 shows
            // that the image is attached before Submit is tapped.
            session.Do("type Type your comment Suspect vehicle leaving north").Do("file " + AppSession.PngPhoto())
                .Do("tap Browse Image").Do("wait [0] ( CloseIcon )").Do("tap Submit");
            // The offset still dates from before the Ok tap, so the success text must come from
            // this second attempt.
            session.WaitFor("Message sent successfully", from);

            lock (session.Store)
            {
                // Single also proves that exactly one message was stored, so the refused attempt
                // created none.
                var message = session.Store.PrivateMessages.Single(m => m.SenderId == Seed.James);
                Assert.Equal(Seed.Maria, message.RecipientId);
                Assert.Equal("Suspect vehicle leaving north", message.Content);
                Assert.StartsWith("http://127.0.0.1:10000/", message.DigitalArtifacts.Single().Uri);
            }
        }

        [Fact]
        public void J20_TheBugReportSendsTypeDetailsAndAScreenshot()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();

            int from = session.Transcript.Length;
            // Tab index 3 holds the Report a Bug entry, and typeCombobox entry 1 is expected to
            // become BugTypes.Problem in the stored report.
            session.Do("pick tabs 3").Do("wait Report a Bug").Do("tap Report a Bug").Do("wait BUG REPORT")
                .Do("pick typeCombobox 1").Do("type Enter your report The map tab freezes when zooming")
                .Do("file " + AppSession.PngPhoto()).Do("tap Browse").Do("wait [0] ( CloseIcon )").Do("tap Send");
            // The bug report page must appear first and COMMUNICATIONS only after it, which shows
            // that Send led away from the report page.
            int page = session.WaitFor("--- BugReportPage ---", from);
            session.WaitFor("COMMUNICATIONS", page);

            lock (session.Store)
            {
                var report = session.Store.BugReports.Single();
                Assert.Equal(Seed.James, report.ReporterId);
                Assert.Equal(BugTypes.Problem, report.BugType);
                Assert.Equal("The map tab freezes when zooming", report.BugDetails);
                // The client records its platform as the device.
                Assert.Equal("Android", report.Device);
                Assert.StartsWith("http://127.0.0.1:10000/", report.DigitalArtifacts.Single().Uri);
            }
        }

        [Fact]
        public void J23_AWelfareCheckArrivesAsANotificationAndIsAnsweredFromItsActionsAndThePage()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();

            // The commander starts a check: the Android notification and the notification list show it; its Yes action answers.
            int from = session.Transcript.Length;
            Guid first = StartWelfareCheck(session);
            // The Android notification for the check must appear, with its three actions listed
            // after its heading.
            int shade = session.WaitFor("## Notification: Officer welfare check", from);
            session.WaitFor("( Yes ) ( No ) ( Need medical assistance )", shade);
            // Opens the in-app notification list, which must also show the check's trigger and its
            // actions.
            session.Do("tap EmptyNotificationIcon");
            int list = session.WaitFor("OfficerWelfareCheckTrigger", from);
            session.WaitFor("( Need medical assistance )", list);
            // Back returns to the digital briefing, where tapping Yes answers the first check as
            // Okay.
            session.Do("back").Do("wait Digital briefing").Do("tap Yes");
            WaitForAnswer(session, first, OfficerWelfareStatus.Okay);

            // A second check: its No action opens the page, which sends a comment and a voice note.
            from = session.Transcript.Length;
            Guid second = StartWelfareCheck(session);
            session.WaitFor("## Notification: Officer welfare check", from);
            // Tapping the No action opens the welfare check page rather than answering at once.
            session.Do("tap No");
            int page = session.WaitFor("--- OfficerWelfareCheckMainPage ---", from);
            session.WaitFor("Comment: [", page);
            // Recording runs until the timer shows 00:02, so a voice note exists before Send.
            session.Do("type Comment Twisted my ankle at the fence").Do("tap RecordIcon").Do("wait 00:02").Do("tap StopIcon")
                .Do("tap Send");
            session.WaitFor("Your welfare check has been sent.", page);

            // An answer sent from the page is stored as NeedHelp, together with its comment and an
            // Audio artifact.
            var check = WaitForAnswer(session, second, OfficerWelfareStatus.NeedHelp);
            Assert.Equal("Twisted my ankle at the fence", check.Comment);
            Assert.Equal("Audio", check.DigitalArtifact.FileType);
            Assert.StartsWith("http://127.0.0.1:10000/", check.DigitalArtifact.Uri);

            // A third check: a voice note deleted before Send is neither uploaded nor sent.
            session.Do("tap OK");
            from = session.Transcript.Length;
            // Blobs created before this moment are excluded from the upload check below.
            var since = DateTimeOffset.UtcNow;
            Guid third = StartWelfareCheck(session);
            session.WaitFor("## Notification: Officer welfare check", from);
            session.Do("tap No");
            session.WaitFor("Comment: [", session.WaitFor("--- OfficerWelfareCheckMainPage ---", from));
            session.Do("tap RecordIcon").Do("wait 00:03").Do("tap StopIcon").Do("tap DeleteIcon").Do("wait Delete the voice note?")
                .Do("tap OK").Do("wait RecordIcon").Do("tap Send");
            session.WaitFor("Your welfare check has been sent.", from);

            Assert.Null(WaitForAnswer(session, third, OfficerWelfareStatus.NeedHelp).DigitalArtifact);
            // The lexicographically last Record_*.wav file is taken as the deleted recording, and
            // its byte length identifies it among the blobs.
            long deleted = new FileInfo(Directory.GetFiles(Path.Combine(session.AppFiles, "Documents"), "Record_*.wav").Max()).Length;
            var container = new BlobContainerClient("UseDevelopmentStorage=true", "torrerio", new BlobClientOptions(BlobClientOptions.ServiceVersion.V2026_06_06));
            // No blob created since the third check started may have that length, which shows the
            // deleted note was never uploaded.
            Assert.DoesNotContain(container.GetBlobs(), b => b.Properties.CreatedOn >= since && b.Properties.ContentLength == deleted);
        }

        /// <summary>The commander's client starting an immediate welfare check for James; returns the check's id.</summary>
        private static Guid StartWelfareCheck(AppSession session)
        {
            string maria = session.Token("maria.lopez@metro.police", "Commander#1");
            // The endpoint answers with a JSON array; Single fails unless it holds exactly one
            // check.
            string checks = session.Call(maria, HttpMethod.Post, "api/SendWelfareCheckAsImmediate", new { AgentId = Seed.James });
            return (Guid)JArray.Parse(checks).Single()["Id"];
        }

        /// <summary>Waits until James has answered the welfare check, asserts the answer's status and returns the check.</summary>
        private static OfficerWelfareCheck WaitForAnswer(AppSession session, Guid checkId, OfficerWelfareStatus status)
        {
            // Polls, with a limit of 15, until the check's EditedAgentId becomes the officer's id,
            // which marks it as answered.
            session.Until(s => s.WelfareChecks.Single(w => w.Id == checkId).EditedAgentId == Seed.James, "the welfare check answered by James", 15);
            var check = session.Read(s => s.WelfareChecks.Single(w => w.Id == checkId));
            Assert.Equal(status, check.OfficerWelfareStatus);
            return check;
        }
    }
}
