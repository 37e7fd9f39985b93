using ZaltaTo.Captin.Domain.Lead;
using ZaltaTo.Captin.Domain.Notification;
using ZaltaTo.Captin.Infrastructure.Geospatial;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Location;

namespace ZaltaTo.Captin.Domain
{
    /// <summary>
    /// An investigative lead on an incident, with its narratives, reviews, notifications, tips and
    /// artifacts.
    /// </summary>
    public class InvestigativeLead : BaseEntity<Guid>
    {
        /// <summary>
        /// Every collection starts empty, so the Add methods and callers can add without a null
        /// check. CreatedDateTime is set here, and CreateNew does not copy it from the source lead.
        /// </summary>
        public InvestigativeLead()
        {
            Categories = new List<LeadCategory>();
            DispositionNarratives = new List<LeadNarrative>();
            EventNarratives = new List<LeadNarrative>();
            LeadNarratives = new List<LeadNarrative>();
            LeadReviews = new List<LeadReview>();
            Notifications = new List<Notification.Notification>();
            this.Tips = new List<Tip>();
            DigitalArtifacts = new List<DigitalArtifact>();
            CreatedDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Lead Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Lead Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Control ID, e.g. HS2017LF00004<br />
        /// Storing control ID so that can do joins on string text.
        /// </summary>
        public string ControlID { get; set; }

        /// <summary>
        /// Long control number, e.g. 4
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long LeadControlNumber { get; set; }

        /// <summary>
        /// When constructing lead, there are TwoClick and TreeClick assists to help
        /// infuse an accurate reading of a priority and classification for the initial reading of the lead.
        /// </summary>
        public LeadPriority Priority { get; set; }

        /// <summary>
        /// When constructing lead, there are TwoClick and TreeClick assists to help
        /// infuse an accurate reading of a priority and classification for the initial reading of the lead.
        /// Habitually, classification is reviewed at the non-field ops levels respectively.
        /// </summary>
        public Classification Classification { get; set; }

        /// <summary>
        /// When constructing lead, there are TwoClick and TreeClick assists to help
        /// infuse an accurate reading of a priority and classification for the initial reading of the lead.
        /// Habitually, classification is reviewed at the non-field ops levels respectively.
        /// </summary>
        public MethodOfContact MethodOfContact { get; set; }

        /// <summary>
        /// Source of contact, e.g. email address, name of witness, name of company, etc.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Someone's relations to victim or perpetrator where applicable.
        /// </summary>
        public string Affiliation { get; set; }

        /// <summary>
        /// The Agency associated to this lead
        /// </summary>
        public Guid AgencyId { get; set; }

        /// <summary>
        /// Navigation for AgencyId. CreateNew sets both from the same agency, so they agree.
        /// </summary>
        public virtual Agency Agency { get; set; }

        /// <summary>
        /// When contacting by voice.
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Time at which the "sender" submitted the message, lead received event occurred. 
        /// Put in another way, when contacting by email or text message or what receivable event as application created
        /// when processing the message / recording the official receipt of the investigative lead.
        /// Entry value based on user workstation's current ticks-filtered time stamp.
        /// </summary>
        public DateTime ReceivedUTC { get; set; }

        /// <summary>
        /// Lead operator, could be employee, intern, volunteer.
        /// </summary>
        public Guid CallTakerId { get; set; }

        /// <summary>
        /// Summary of interaction, non-chronological.
        /// OperatorOrFieldNarrative
        /// </summary>
        public ICollection<LeadNarrative> EventNarratives { get; set; }

        /// <summary>
        /// Generally time when event occurred before being reported.
        /// </summary>
        public DateTime EventUTC { get; set; }

        /// <summary>
        /// Bigram reference to other leads, free-hand URI to reference other forms of data.
        /// Smell-test, special business care to misuse.
        /// </summary>
        public string References { get; set; }

        /// <summary>
        /// Categories help filter & classify tone of lead, indicativeness of leads possibly connected to other leads.
        /// Also for consolidated view, quick jump-access to similar leads.
        /// </summary>
        public ICollection<LeadCategory> Categories { get; set; }

        /// <summary>
        /// Agent who authored, where, when; or at minimum, authorized such event as related.
        /// </summary>
        public Agent EventReviewer { get; set; }

        /// <summary>
        /// At the operator / call taker level, certain
        /// criteria may or may not require an investigative lead form to be filled out.<br />
        /// Seldom, bank teller, customer service, limited circumstances, data logging, lead event readily closable.
        /// "Lead Required" question means: test result criteria request "Create Lead?"; and options: yes, no.
        /// </summary>
        public bool LeadRequired { get; set; }

        /// <summary>
        /// Investigative actions.
        /// </summary>
        public ICollection<LeadNarrative> LeadNarratives { get; set; }

        /// <summary>
        /// Agent assignment.
        /// </summary>
        public Agent AssignedTo { get; set; }

        /// <summary>
        /// Chronology of assignment.
        /// </summary>
        public DateTime? AssignedUTC { get; set; }

        /// <summary>
        /// For consolidated/jump lists.
        /// </summary>
        public ICollection<LeadNarrative> DispositionNarratives { get; set; }

        /// <summary>
        /// Supervisor.
        /// </summary>
        public Agent LeadReviewer { get; set; }

        public DateTime? LeadReviewedUTC { get; set; }

        /// <summary>
        /// SIC "Lead Closure Test Result" + "Lead Required" -> "Create Lead?" where
        /// "LeadRequired" has options: "Yes" and "Not Yet Determined (Perpetrator)".
        /// Holistically, it serves as a boolean type for binary yes or no.
        /// </summary>
        public bool DispositionLeadRequired { get; set; }

        /// <summary>
        /// Building address, e.g. 1234 SW 147th Ave, Irregardless FL
        /// </summary>
        public string StreetAddress { get; set; }

        /// <summary>
        /// A geographical point location of this lead.
        /// </summary>
        public GeoPosition Location { get; set; }

        /// <summary>
        /// Associated Incident
        /// </summary>
        public Guid IncidentId { get; set; }

        /// <summary>
        /// IncidentId is a non-nullable Guid, so every lead refers to an incident.
        /// </summary>
        public Incident Incident { get; set; }

        /// <summary>
        /// true = has been reviewed
        /// false = has not been reviewed
        /// </summary>
        public bool IsLeadReview { get; set; }

        /// <summary>
        /// Lead Review
        /// </summary>
        public virtual ICollection<LeadReview> LeadReviews { get; set; }

        public InvestigativeTeam InvestigativeTeam { get; set; }

        public virtual ICollection<Notification.Notification> Notifications { get; set; }

        public ICollection<Tip> Tips { get; set; }

        public ICollection<DigitalArtifact> DigitalArtifacts { get; set; }

        /// <summary>
        /// Factory Pattern: Creation of an instance of investigative lead Logic in this or other classes.
        ///
        /// </summary>
        /// <returns>New instance of investigative lead.</returns>
        public static InvestigativeLead CreateNew(InvestigativeLead investigativeLead, Agency agency, Agent eventReviewer)
        {
            // Makes a new lead carrying the given lead's Id and scalar fields. Agency and
            // EventReviewer come from the arguments instead. investigativeLead and agency must be
            // non-null, as both are dereferenced; eventReviewer may be null. The collections start
            // empty. LeadControlNumber, CallTakerId, References, AssignedTo, LeadReviewer,
            // Incident and InvestigativeTeam keep their defaults.
            return new InvestigativeLead()
            {
                Id = investigativeLead.Id,
                ControlID = investigativeLead.ControlID,
                Priority = investigativeLead.Priority,
                Classification = investigativeLead.Classification,
                MethodOfContact = investigativeLead.MethodOfContact,
                Source = investigativeLead.Source,
                Affiliation = investigativeLead.Affiliation,
                Title = investigativeLead.Title,
                Description = investigativeLead.Description,
                PhoneNumber = investigativeLead.PhoneNumber,
                ReceivedUTC = investigativeLead.ReceivedUTC,
                EventUTC = investigativeLead.EventUTC,
                LeadRequired = investigativeLead.LeadRequired,
                DispositionLeadRequired = investigativeLead.DispositionLeadRequired,
                Location = investigativeLead.Location,
                IncidentId = investigativeLead.IncidentId,
                IsLeadReview = investigativeLead.IsLeadReview,
                EventReviewer = eventReviewer,
                Agency = agency,
                AgencyId = agency.Id,
                AssignedUTC = investigativeLead.AssignedUTC,
                LeadReviewedUTC = investigativeLead.LeadReviewedUTC,
                StreetAddress = investigativeLead.StreetAddress
            };
        }

        /// <summary>
        /// Adds the narrative unless it is already present, and returns it either way. Only this
        /// list changes; the narrative's own InvestigativeLeadId is left as given.
        /// </summary>
        public LeadNarrative AddDispositionNarrative(LeadNarrative narrative)
        {
            if (!DispositionNarratives.Contains(narrative))
            {
                DispositionNarratives.Add(narrative);
            }
            return narrative;
        }

        /// <summary>
        /// Same rule as AddDispositionNarrative, for event narratives. Each list is checked on its
        /// own, so one narrative can sit in more than one of the three lists.
        /// </summary>
        public LeadNarrative AddEventNarrative(LeadNarrative narrative)
        {
            if (!EventNarratives.Contains(narrative))
            {
                EventNarratives.Add(narrative);
            }
            return narrative;
        }

        /// <summary>
        /// Same rule again, for investigative-action narratives.
        /// </summary>
        public LeadNarrative AddLeadNarrative(LeadNarrative narrative)
        {
            if (!LeadNarratives.Contains(narrative))
            {
                LeadNarratives.Add(narrative);
            }
            return narrative;
        }
    }
}
