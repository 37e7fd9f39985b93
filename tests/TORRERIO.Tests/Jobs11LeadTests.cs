/*
 * Tests the lead screens: the list and the detail tabs, the report download, note-taking with
 * text, audio, video and photo uploads, a review submission, and the Notes and Docs page. Results
 * are checked on the screen, in the store's leads, narratives, evidence and reviews, and in Azure
 * Blob Storage. The blob checks use the development-storage connection string with a plain HTTP
 * GET on a signed address. OpenGreyVan is shared by several tests and returns the position of the
 * lead details page. Upload and KeyVaultManager put files into the blob container the same way the
 * app does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Azure.Storage.Blobs;
using Models.Brief;
using Models.Lead;
using Xunit;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Infrastructure.Helper;

namespace TORRERIO.Tests
{
    /// <summary>
    /// J8 browse and open a lead, J9 notes and media on a lead narrative, J10 a lead review, J21 notes and documents:
    /// each from the login page, through the screen, against the server stand-in and Azurite.
    /// </summary>
    public class Jobs11LeadTests
    {
        /// <summary>
        /// The seeded lead that every test here opens.
        /// </summary>
        private static readonly Guid GreyVan = new Guid("0e000000-0000-4000-8000-000000000001");

        [Fact]
        public void J8_TheLeadsTabListsTheLeadsAndALeadOpensWithNarrativesSourceArtifactsAndItsReport()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();
            int from = session.Transcript.Length;
            // Tab index 1 shows the leads list.
            session.Do("pick tabs 1");
            int list = session.WaitFor("Investigative Leads List", from);
            session.WaitFor("Former employee made threats", list);
            session.WaitFor("Witness saw a grey van", list);

            int lead = OpenGreyVan(session);
            session.WaitFor("Spoke with the witness, Mrs. Holt.", lead);
            // Each tabView index selects one detail tab, and each is checked for the seeded text
            // it should show.
            session.Do("pick tabView 1");
            session.WaitFor("Canvassed NW Front Ave", lead);
            session.Do("pick tabView 3");
            session.WaitFor("Tipline call", lead);
            session.WaitFor("Maria Lopez", lead);
            session.Do("pick tabView 4");
            session.WaitFor("Witness sketch of the grey van", lead);
            session.Do("tap Witness sketch of the grey van");
            session.WaitFor("--- Image Preview ---", lead);

            // the .docx icon fetches the report path for this incident and officer, downloads it and opens it
            from = session.Transcript.Length;
            // Goes back to the details page and taps the Word icon, which fetches and opens the
            // report.
            session.Do("back").Do("wait LEAD DETAILS").Do("tap FileEarmarkWord");
            int open = session.WaitFor("[open] file://", from);
            // Skips the seven characters of "[open] ", keeps the rest of that line as a file URI
            // and turns it into a local path.
            string path = new Uri(session.Transcript.Substring(open + 7).Split('\n')[0].Trim()).LocalPath;
            // The report file is named after the incident id with a .txt extension.
            Assert.EndsWith(Seed.Incident + ".txt", path);
            string report = File.ReadAllText(path);
            // The report must contain the incident name and the lead title, both read from the
            // store.
            Assert.Contains(session.Store.Incidents.Single(i => i.Id == Seed.Incident).Name, report);
            Assert.Contains(session.Store.Leads.Single(l => l.Id == GreyVan).Title, report);
        }

        [Fact]
        public void J9_TextAudioVideoAndPhotoAreUploadedIntoTheEventNarrativeAndShowWhenItOpensAgain()
        {
            // Device files of 2048 and 4096 bytes are created before the session starts, for the
            // picker to return.
            string photo = AppSession.DeviceFile("tyres.jpg", 2048);
            string video = AppSession.DeviceFile("gate.mp4", 4096);
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();
            session.Do("pick tabs 1");
            OpenGreyVan(session);
            int from = session.Transcript.Length;
            session.Do("pick tabView 1").Do("tap Take Notes");
            session.WaitFor("--- NOTES ---", from);

            session.Do("type Type in your notes here Van seen again on Front Ave at 02:10.").Do("tap Add Notes").Do("wait Note has been saved").Do("answer Ok");

            // audio: record, pause, record again, stop, and send it captioned as evidence
            session.Do("tap Audio").Do("tap RecordIcon").Do("sleep 1200").Do("tap PauseIcon").Do("tap RecordIcon").Do("sleep 1200").Do("tap StopIcon").Do("wait Enter Audio Caption");
            // Marking the audio as Evidence is what later creates an evidence record for it.
            session.Do("type Enter Audio Caption Witness call").Do("tap Evidence").Do("tap Send").Do("wait Note has been saved").Do("answer Ok");

            session.Do("tap Video").Do("file " + video).Do("tap VideoIcon").Do("wait Enter Video caption");
            // The video is added without the Evidence toggle.
            session.Do("type Enter Video caption Yard gate").Do("tap Add").Do("wait Please wait").Do("answer Ok").Do("wait 00:00");

            session.Do("tap Photo").Do("file " + photo).Do("tap CameraIcon").Do("wait Enter Photo caption");
            session.Do("type Enter Photo caption Tyre marks").Do("tap Evidence").Do("tap Add").Do("wait Please wait").Do("answer Ok").Do("wait Note has been saved").Do("answer Ok");
            session.Do("sleep 1001");
            // Waiting for the echo of this distinct sleep, with a limit of 120, makes sure every
            // earlier command has run before the store is checked.
            from = session.WaitFor("> sleep 1001", from, 120);

            // the server holds one event narrative of James with the text and the three uploaded files
            var lead = session.Store.Leads.Single(l => l.Id == GreyVan);
            // Single requires exactly one narrative by the officer, so the text and all three
            // uploads went into the same narrative.
            var narrative = lead.EventNarratives.Single(n => n.AgentId == Seed.James);
            Assert.Equal("Van seen again on Front Ave at 02:10.", narrative.Text);
            // Types and captions are sorted before comparing, so upload order does not matter.
            Assert.Equal(new[] { "Audio", "Photo", "Video" }, narrative.DigitalArtifacts.Select(a => a.FileType).OrderBy(t => t));
            Assert.Equal(new[] { "Tyre marks", "Witness call", "Yard gate" }, narrative.DigitalArtifacts.Select(a => a.Caption).OrderBy(c => c));
            // A client for the development storage container, with the service version pinned in
            // the options.
            var container = new BlobContainerClient("UseDevelopmentStorage=true", "torrerio", new BlobClientOptions(BlobClientOptions.ServiceVersion.V2026_06_06));
            foreach (var artifact in narrative.DigitalArtifacts)
            {
                Assert.StartsWith(container.Uri.ToString(), artifact.Uri);
                // Each artifact's URI must lie under the container's address, and its blob must
                // exist.
                Assert.True(container.GetBlobClient(artifact.Name).Exists().Value, artifact.Name);
            }
            // Only the audio and the photo were marked Evidence, so exactly their two captions
            // become evidence descriptions.
            Assert.Equal(new[] { "Tyre marks", "Witness call" }, session.Store.Evidence.Where(e => e.CollectingAgentId == Seed.James).Select(e => e.Description).OrderBy(d => d));

            // opened again, the narrative's media show
            from = session.Transcript.Length;
            // Reopens the notes and sleeps so the saved media can load before each media tab is
            // tapped.
            session.Do("back").Do("wait LEAD DETAILS").Do("tap Take Notes").Do("wait --- NOTES ---").Do("sleep 1500");
            session.Do("tap Audio");
            session.WaitFor("Witness call", from);
            session.Do("tap Video");
            session.WaitFor("Yard gate", from);
            session.Do("tap Photo");
            session.WaitFor("Tyre marks", from);
        }

        [Fact]
        public void J10_TheChosenReviewTypeAndCommentReachTheServer()
        {
            using var session = new AppSession();
            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();
            session.Do("pick tabs 1");
            int lead = OpenGreyVan(session);
            session.Do("tap Review");
            session.WaitFor("Review Submission", lead);
            // Review type index 1 is the one stored as ApproveWithCorrections.
            session.Do("pick typeCombobox 1").Do("type Type your message here Plate 7KX traced; please review.").Do("tap Submit");
            session.WaitFor("Lead has been updated successfully", lead);

            // Single requires that this submission is the only review in the store.
            var review = session.Store.LeadReviews.Single();
            Assert.Equal(ZaltaTo.Captin.Models.Lead.LeadReviewType.ApproveWithCorrections, review.LeadReviewType);
            Assert.Equal("Plate 7KX traced; please review.", review.Comment);
            Assert.Equal(Seed.James, review.ReviewSenderId);
            Assert.Equal(GreyVan, review.InvestigativeLeadId);
            // Submitting a review also flags the lead itself.
            Assert.True(session.Store.Leads.Single(l => l.Id == GreyVan).IsLeadReview);
        }

        [Fact]
        public void J21_NotesAndDocsListsTheOfficersNotesWithMediaAndTheyOpen()
        {
            using var session = new AppSession();
            // Three 1 KB files are uploaded before any login, using a token fetched directly.
            var photo = Upload("tyres.jpg");
            var video = Upload("gate.mp4");
            var audio = Upload("call.wav");
            string token = session.Token("james.carter@metro.police", "FieldOne#1");
            var narrative = new LeadNarrative
            {
                Id = Guid.NewGuid(),
                InvestigativeLeadId = GreyVan,
                AgentId = Seed.James,
                Text = "Checked the yard at night.",
                TimeStamp = DateTime.UtcNow,
                DigitalArtifacts = new List<DigitalArtifact>
                {
                    new DigitalArtifact { Name = Path.GetFileName(photo), Caption = "Tyre marks", Uri = photo, FileType = "Photo" },
                    new DigitalArtifact { Name = Path.GetFileName(video), Caption = "Yard gate", Uri = video, FileType = "Video" },
                    new DigitalArtifact { Name = Path.GetFileName(audio), Caption = "Night call", Uri = audio, FileType = "Audio" },
                },
            };
            // saved three times as the app saves it: after each save it signs the addresses in place (NotesViewModel)
            for (int save = 0; save < 3; save++)
            {
                session.Call(token, HttpMethod.Post, "api/CreateEventNarrative", narrative);
                // After each save the signature is appended to each address in place, so the
                // second and third saves send addresses that already carry signatures.
                narrative.DigitalArtifacts.ForEach(a => a.Uri += KeyVaultManager.GetFileAccessSignature(a.Uri));
            }

            session.LogIn("james.carter@metro.police", "FieldOne#1");
            session.GoOnDuty();
            int from = session.Transcript.Length;
            // Tab index 3 holds the Notes and Docs entry.
            session.Do("pick tabs 3").Do("wait Notes and Docs").Do("tap Notes and Docs");
            int page = session.WaitFor("--- NotesAndDocsPage ---", from);
            session.WaitFor("Checked the yard at night.", page);
            session.WaitFor("Spoke with the witness, Mrs. Holt.", page);
            // Another narrative on the same lead, seen in the lead's own tab, is not listed on
            // this page.
            Assert.DoesNotContain("Canvassed NW Front Ave", session.Transcript.Substring(page));

            from = session.Transcript.Length;
            session.Do("tap Yard gate");
            session.WaitFor("--- Video Player ---", from);
            session.Do("back").Do("wait Tyre marks").Do("tap Tyre marks");
            session.WaitFor("--- Image Preview ---", from);
            session.Do("back").Do("wait PlayIcon").Do("tap PlayIcon");
            // The speaker line starts with the uploaded address, and the played address is taken
            // from it.
            int played = session.WaitFor("(the speaker plays " + audio, from);
            // Takes the rest of the line after the prefix and drops the closing parenthesis,
            // leaving the address the player used.
            string address = session.Transcript.Substring(played).Split('\n')[0].Substring("(the speaker plays ".Length).TrimEnd(')');
            using var http = new HttpClient();
            Assert.Equal(System.Net.HttpStatusCode.OK, http.Send(new HttpRequestMessage(HttpMethod.Get, address)).StatusCode); // signed once, the blob storage serves it
        }

        /// <summary>
        /// Waits for the lead in the list before tapping so a list still loading is not tapped. It
        /// returns the details page position, checked to have the Take Notes button, for later
        /// waits to start from.
        /// </summary>
        private static int OpenGreyVan(AppSession session)
        {
            int from = session.Transcript.Length;
            session.Do("wait Witness saw a grey van").Do("tap Witness saw a grey van");
            int page = session.WaitFor("--- LEAD DETAILS ---", from);
            session.WaitFor("( Take Notes )", page);
            return page;
        }

        /// <summary>Uploads a device file of 1 KB to the blob storage, as the app does, and returns its address.</summary>
        private static string Upload(string name) =>
            KeyVaultManager.UploadFile(new AzureOperationHelper { srcPath = AppSession.DeviceFile(name, 1024) }, false).GetAwaiter().GetResult();
    }
}
