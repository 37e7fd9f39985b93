/*
 * Records one officer welfare check for an agent within an incident: its status, a comment, an
 * optional digital artifact and the related notifications. The notification list starts empty
 * rather than null.
 */
using Models.Brief;
using ZaltaTo.Captin.Models.Notifications;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.OfficerWelfareCheck
{
    [Preserve (AllMembers = true)]
    public class OfficerWelfareCheck : BaseModel
    {
        public OfficerWelfareCheck()
        {
            Notifications = new ObservableCollection<Notification>();
        }

        public OfficerWelfareStatus OfficerWelfareStatus { get; set; }

        public string Comment { get; set; }

        public Guid IncidentId { get; set; }
        public Guid AgentId { get; set; }

        public DigitalArtifact DigitalArtifact { get; set; }
        public ObservableCollection<Notification> Notifications { get; set; }
    }
}
