/*
 * Models a tip received for an incident, with caller details, location, classification, call data
 * and attached artifacts. Every static factory starts from Create(), which gives a new Guid, then
 * fills a subset of fields. Apart from the general Create overload, each factory fixes
 * MethodOfContact. No factory sets IncidentId, AgencyId, TipStatus, Title, Description,
 * ReceivedUTC, EventUTC or CallTakerId. IncidentId is assigned when Incident.AddTip adds the tip.
 * AddDigitalArtifact and AddCallRecording return this for chaining.
 */
using ZaltaTo.Captin.Domain.Lead;
using ZaltaTo.Captin.Infrastructure.Geospatial;
using System;
using System.Collections.Generic;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Location;

namespace ZaltaTo.Captin.Domain
{
    /// <summary>
    /// for "telephone tip lines" and others hopefully
    /// </summary>
    public class Tip : BaseEntity<Guid>
    {
        /// <summary>
        /// Set by Incident.AddTip when the tip is first added to an incident.
        /// </summary>
        public Guid IncidentId { get; set; }

        public Incident Incident { get; set; }

        public Guid AgencyId { get; set; }

        public Agency Agency { get; set; }

        public LeadPriority Priority { get; set; }

        public Classification Classification { get; set; }

        public MethodOfContact MethodOfContact { get; set; }

        public string Source { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public GeoPosition Location { get; set; }

        public string StreetAddress { get; set; }

        public AffiliationType AffiliationType { get; set; }

        public string AffiliationComment { get; set; }

        public string PhoneNumber { get; set; }

        public DateTime? ReceivedUTC { get; set; }

        /// <summary>
        /// The factories store their callTakerId argument in CreatorAgentId, so this property stays
        /// null on every factory-made tip.
        /// </summary>
        public Guid? CallTakerId { get; set; }

        public Agent CallTaker { get; set; }

        public DateTime? CallStartTime { get; set; }

        public TimeSpan? CallDuration { get; set; }

        public DateTime? EventUTC { get; set; }

        public string EventNarrative { get; set; }

        /// <summary>
        /// DEPRECATED
        /// </summary>
        public string CallTranscript { get; set; }

        public string OperatorNotes { get; set; }

        /// <summary>
        /// None of the factories set this, so a new tip keeps the enum's default value.
        /// </summary>
        public TipStatus TipStatus { get; set; }

        public string CloseComment { get; set; }

        /// <summary>
        /// Null until the tip is linked to a lead.
        /// </summary>
        public Guid? InvestigativeLeadId { get; set; }
        public InvestigativeLead InvestigativeLead { get; set; }

        public ICollection<DigitalArtifact> DigitalArtifacts { get; set; }

        /// <summary>
        /// Kept apart from DigitalArtifacts and filled only through AddCallRecording.
        /// </summary>
        public ICollection<DigitalArtifact> CallRecordings { get; set; }

        public Tip()
        {
            DigitalArtifacts = new List<DigitalArtifact>();
            CallRecordings = new List<DigitalArtifact>();
            CreatedDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Every factory-made tip gets its Id here, and CreatedDateTime is read again from the
        /// clock.
        /// </summary>
        public static Tip Create()
        {
            var newTip = new Tip()
            {
                Id = Guid.NewGuid(),
                CreatedDateTime = DateTime.UtcNow
            };

            return newTip;
        }

        /// <summary>
        /// This is the one factory where the caller chooses MethodOfContact. A GeoPosition is
        /// always built, so coordinates of 0 still give a location of 0,0.
        /// </summary>
        public static Tip Create(Guid callTakerId, string phoneNumber, TimeSpan? callDuration,
            double latitude, double longitude, string firstName, string lastName, string eventNarrative,
            AffiliationType affiliationType, Classification classification, MethodOfContact contactMethod,
            LeadPriority priority, string operatorNotes, string callTranscript)
        {
            var telephoneTip = Tip.Create();

            // The caller's id is recorded as the creating agent.
            telephoneTip.CreatorAgentId = callTakerId;
            telephoneTip.EventNarrative = eventNarrative;
            telephoneTip.Location = new GeoPosition()
            {
                Latitude = latitude,
                Longitude = longitude
            };
            telephoneTip.AffiliationType = affiliationType;
            telephoneTip.FirstName = firstName;
            telephoneTip.LastName = lastName;
            telephoneTip.PhoneNumber = phoneNumber;
            telephoneTip.CallDuration = callDuration;
            // the basics of the bare minimum tip
            telephoneTip.Classification = classification;
            telephoneTip.MethodOfContact = contactMethod;
            telephoneTip.Priority = priority;
            telephoneTip.OperatorNotes = operatorNotes;
            // DEPRECATED, delegating to other means of recording
            telephoneTip.CallTranscript = callTranscript;

            return telephoneTip;
        }

        /// <summary>
        /// Makes the same assignments as the general Create overload but fixes MethodOfContact to
        /// Telephone, so changes to one usually belong in both.
        /// </summary>
        public static Tip CreateTelephoneTip(Guid callTakerId, string phoneNumber, TimeSpan? callDuration,
            double latitude, double longitude, string firstName, string lastName, string eventNarrative,
            AffiliationType affiliationType, Classification classification, 
            LeadPriority priority, string operatorNotes, string callTranscript)
        {
            var telephoneTip = Tip.Create();

            telephoneTip.CreatorAgentId = callTakerId;
            telephoneTip.EventNarrative = eventNarrative;
            telephoneTip.Location = new GeoPosition()
            {
                Latitude = latitude,
                Longitude = longitude
            };
            telephoneTip.AffiliationType = affiliationType;
            telephoneTip.FirstName = firstName;
            telephoneTip.LastName = lastName;
            telephoneTip.PhoneNumber = phoneNumber;
            telephoneTip.CallDuration = callDuration;
            // the basics of the bare minimum tip
            telephoneTip.Classification = classification;
            telephoneTip.MethodOfContact = MethodOfContact.Telephone;
            telephoneTip.Priority = priority;
            telephoneTip.OperatorNotes = operatorNotes;
            // DEPRECATED, delegating to other means of recording
            telephoneTip.CallTranscript = callTranscript;

            return telephoneTip;
        }

        public static Tip CreateTextTip(Guid callTakerId, string phoneNumber,
            string firstName, string lastName, string eventNarrative,
            AffiliationType affiliationType, Classification classification, 
            LeadPriority priority, string operatorNotes)
        {
            // A text tip gets no coordinates, call duration or transcript, so Location stays null.
            var textTip = Tip.Create();

            textTip.CreatorAgentId = callTakerId;
            textTip.EventNarrative = eventNarrative;
            textTip.AffiliationType = affiliationType;
            textTip.FirstName = firstName;
            textTip.LastName = lastName;
            textTip.PhoneNumber = phoneNumber;
            // the basics of the bare minimum tip
            textTip.Classification = classification;
            textTip.MethodOfContact = MethodOfContact.Text;
            textTip.Priority = priority;
            textTip.OperatorNotes = operatorNotes;

            return textTip;
        }

        // email has a location service too
        public static Tip CreateEmailTip(Guid callTakerId, string phoneNumber,
            string firstName, string lastName,
            double latitude, double longitude,
            string eventNarrative, string email,
            AffiliationType affiliationType, Classification classification, LeadPriority priority, string operatorNotes)
        {
            // Unlike the text tip, a GeoPosition is built from the given coordinates.
            var emailTip = Tip.Create();

            emailTip.CreatorAgentId = callTakerId;

            emailTip.Location = new GeoPosition()
            {
                Latitude = latitude,
                Longitude = longitude
            };

            emailTip.EventNarrative = eventNarrative;
            emailTip.AffiliationType = affiliationType;
            emailTip.FirstName = firstName;
            emailTip.LastName = lastName;
            emailTip.PhoneNumber = phoneNumber;
            // the basics of the bare minimum tip
            emailTip.Classification = classification;
            emailTip.MethodOfContact = MethodOfContact.Text; // there is no email contact of patrol, at least in 1.0.
            emailTip.Priority = priority;
            emailTip.OperatorNotes = operatorNotes;

            return emailTip;
        }

        /// <summary>
        /// Law enforcement to law enforcement munging of observation to lead (sort of)
        /// </summary>
        public static Tip CreateLawEnforcementTip(Agent agent, string eventNarrative)
        {
            // agent must not be null. Names and phone are copied from the agent at creation time.
            // Priority is left at its default and Location stays null.
            var observationFromOtherOfficersInField = Tip.Create();

            observationFromOtherOfficersInField.CreatorAgentId = agent.Id;
            observationFromOtherOfficersInField.EventNarrative = eventNarrative;
            observationFromOtherOfficersInField.AffiliationType = AffiliationType.LawEnforcement;
            observationFromOtherOfficersInField.FirstName = agent.FirstName;
            observationFromOtherOfficersInField.LastName = agent.LastName;
            observationFromOtherOfficersInField.PhoneNumber = agent.CellPhone;
            // Always Confidential, whatever the agent or narrative.
            observationFromOtherOfficersInField.Classification = Classification.Confidential;
            observationFromOtherOfficersInField.MethodOfContact = MethodOfContact.Observation;

            return observationFromOtherOfficersInField;
        }

        public Tip AddDigitalArtifact(DigitalArtifact digitalArtifact)
        {
            // No duplicate check, so adding the same artifact twice lists it twice. Returning this
            // allows tip.AddDigitalArtifact(a).AddCallRecording(r).
            DigitalArtifacts.Add(digitalArtifact);
            return this;
        }

        public Tip AddCallRecording(DigitalArtifact digitalArtifact)
        {
            CallRecordings.Add(digitalArtifact);
            return this;
        }
    }
}
