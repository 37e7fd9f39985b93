/*
 * Signals a welfare check start or change for an incident and agent; IntervalTime is kept as
 * free-form text rather than a TimeSpan.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class OfficerWelfareCheckRefreshArgs
    {
        public Guid IncidentId { get; set; }
        public Guid AgentId { get; set; }
        public bool IsStartWelfareCheck { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string IntervalTime { get; set; }
}
}
