/*
 * A welfare check notice for an incident, adding title, its own content text and check id beyond
 * the base fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class OfficerWelfareCheckNotificationArgs : CaptinMessageArgsBase
    {
        public Guid IncidentId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public Guid WelfareCheckId { get; set; }
    }
}
