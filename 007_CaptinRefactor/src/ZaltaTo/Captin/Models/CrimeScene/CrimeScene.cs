/*
 * Holds one crime scene of an incident: who established and closed it and when, its address, a
 * centre point with a radius, narrative text, and a log of check-ins and check-outs.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;
using ZaltaTo.Captin.Models.ActivityLog;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Location;

namespace ZaltaTo.Captin.Models.CrimeScene
{
    [Preserve(AllMembers = true)]
    public class CrimeScene : BaseModel
    {
        public DateTime CreatedUTC { get; set; }

        /// <summary>
        /// ClosedUTC is a non-nullable DateTime, so until set it holds DateTime.MinValue rather
        /// than null, while ClosingAgent and ClosingComments stay null.
        /// </summary>
        public DateTime ClosedUTC { get; set; }

        public string Description { get; set; }

        public Agent EstablishingAgent { get; set; }

        public Agent ClosingAgent { get; set; }

        public string ClosingComments { get; set; }

        public Domain.Incident Incident { get; set; }

        public string StreetAddress { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }

        public string County { get; set; }

        public GeoPosition Location { get; set; }

        /// <summary>
        /// Read together with Location as a circle around that point. It is 0 when never set.
        /// </summary>
        public double RadiusInMeters { get; set; }

        public string Narrative { get; set; }

        /// <summary>
        /// No constructor creates this list, so PresenceLog is null until assigned.
        /// </summary>
        public List<CheckInOut> PresenceLog { get; set; }
    }
}
