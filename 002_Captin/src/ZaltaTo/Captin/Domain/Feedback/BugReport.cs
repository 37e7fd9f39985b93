/*
 * Records a bug report with its type, details, device, reporting agent and attached screenshot
 * artifacts. CreateNew builds one from an agent and a collection of artifacts and stamps the
 * creator id.
 */
namespace ZaltaTo.Captin.Domain.Feedback
{
    using System;
    using System.Collections.Generic;
    using ZaltaTo.Captin.Models.Agency;

    public class BugReport : BaseEntity<Guid>
    {
        public BugReport()
        {
            // The list starts empty so CreateNew can add to it directly.
            this.DigitalArtifacts = new List<DigitalArtifact>();
            this.CreatedDateTime = DateTime.UtcNow;
        }

        public BugTypes BugType { get; set; }

        public string BugDetails { get; set; }

        public string Device { get; set; }

        public Agent Reporter { get; set; }

        public Guid ReporterId { get; set; }

        public ICollection<DigitalArtifact> DigitalArtifacts { get; set; }  // Screenshots

        /// <summary>
        /// Reads agent.Id and enumerates digitalArtifacts, so neither may be null. An empty
        /// collection gives a report with no screenshots. creatorId is stored separately from the
        /// reporter.
        /// </summary>
        public static BugReport CreateNew(BugTypes bugType, string bugDetails, string device, Agent agent, ICollection<DigitalArtifact> digitalArtifacts, Guid creatorId)
        {
            var bugReport = new BugReport
            {
                Id = Guid.NewGuid(),
                BugType = bugType,
                BugDetails = bugDetails,
                Device = device,
                Reporter = agent,
                ReporterId = agent.Id,
                CreatorAgentId = creatorId,
            };

            // Copies each artifact into the report's own list, so later changes to the caller's
            // collection are not seen here.
            foreach (var screenshot in digitalArtifacts)
            {
                bugReport.DigitalArtifacts.Add(screenshot);
            }

            return bugReport;
        }
    }
}
