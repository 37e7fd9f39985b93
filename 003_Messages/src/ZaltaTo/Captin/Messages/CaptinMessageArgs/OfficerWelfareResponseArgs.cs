/*
 * An agent's welfare check response: a status and a point in time, both domain types, on the base
 * message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;
using ZaltaTo.Captin.Domain;

    public class OfficerWelfareCheckResponseArgs : CaptinMessageArgsBase
    {
        public OfficerWelfareStatus Status { get; set; }
        public Guid ResponseAgentId { get; set; }
        public PointInTime PointInTime { get; set; }
    }
}
