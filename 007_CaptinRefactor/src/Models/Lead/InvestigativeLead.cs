/*
 * Holds one investigative lead as a bindable model, with its text, classification, contact and
 * timing fields, a location, reviewers, a team, and five observable collections of narratives,
 * tips and digital artifacts. Setters for the fields shown in views store the value and then raise
 * PropertyChanged through BaseModel. The plain auto-properties change without any notification.
 * The constructor fills every collection, the team and the event reviewer, so bound views can add
 * items without null checks.
 */
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Lead;
using ZaltaTo.Captin.Models.Team;
using ZaltaTo.Captin.Models.Location;
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Models.Brief;

namespace Models.Lead
{
    /// <summary>
    /// Keeps every member through Xamarin linking, so properties that are read only by reflection,
    /// such as by data binding or serializers, are not stripped from release builds.
    /// </summary>
    [Preserve(AllMembers = true)]

    public class InvestigativeLead : ZaltaTo.Captin.Models.BaseModel
    {
        private string title;

        private string description;

        private ObservableCollection<LeadNarrative> leadNarratives;

        private ObservableCollection<LeadNarrative> eventNarratives;

        private ObservableCollection<LeadNarrative> dispositionNarratives;

        private ObservableCollection<DigitalArtifact> digitalArtifacts;

        /// <summary>
        /// Backing store for Tips. Code that assigns this field directly skips the Tips setter and
        /// so raises no change notification.
        /// </summary>
        public ObservableCollection<Tip> tips;

        private bool isLeadReview;

        private object category;

        private bool isOpenPopup;

        private GeoPosition location;

        public InvestigativeLead()
        {
            // Building the team here does not recurse: the InvestigativeTeam constructor only
            // creates empty collections and never constructs a lead. LeadReviewer, unlike
            // EventReviewer, is left null.
            InvestigativeTeam = new InvestigativeTeam();
            EventReviewer = new Agent();
            // Assigning through the properties calls OnPropertyChanged, but no handler can be
            // attached yet inside the constructor, so nothing is notified.
            LeadNarratives = new ObservableCollection<LeadNarrative>();
            EventNarratives = new ObservableCollection<LeadNarrative>();
            DispositionNarratives = new ObservableCollection<LeadNarrative>();
            Tips = new ObservableCollection<Tip>();
            DigitalArtifacts = new ObservableCollection<DigitalArtifact>();
            // There are two separate UtcNow reads, so ReceivedUTC can differ from EventUTC by a
            // few ticks. Id is not set here and stays Guid.Empty until it is assigned.
            EventUTC = DateTime.UtcNow;
            ReceivedUTC = DateTime.UtcNow;
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
                // The literal must match the property name exactly. If Title is renamed without
                // updating it, bindings miss the change.
                this.OnPropertyChanged("Title");
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
                this.OnPropertyChanged("Description");
            }
        }

        public string ControlID { get; set; }

        public bool IsDeleted { get; set; }

        public LeadPriority Priority { get; set; }

        public Classification Classification { get; set; }

        public MethodOfContact MethodOfContact { get; set; }

        /// <summary>
        /// The message source
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// The affiliation
        /// </summary>
        public string Affiliation { get; set; }

        public Guid AgencyId { get; set; }

        public Agency Agency { get; set; }

        /// <summary>
        /// The phonenumber
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// The datetime
        /// </summary>
        public DateTime ReceivedUTC { get; set; }

        /// <summary>
        /// The calltaker
        /// </summary>
        public Guid CallTakerId { get; set; }

        /// <summary>
        /// The datetime
        /// </summary>
        public DateTime EventUTC { get; set; }

        /// <summary>
        /// The references
        /// </summary>
        public string References { get; set; }

        public bool LeadRequired { get; set; }

        public long LeadControlNumber { get; set; }

        /// <summary>
        /// Null means no assignment time yet. LeadReviewedUTC likewise stays null until a review
        /// time is set.
        /// </summary>
        public System.DateTime? AssignedUTC { get; set; }

        public DateTime? LeadReviewedUTC { get; set; }

        /// <summary>
        /// The street address
        /// </summary>
        public string StreetAddress { get; set; }

        /// <summary>
        /// Replacing the GeoPosition notifies. Changing members of the same GeoPosition instance
        /// does not pass through this setter.
        /// </summary>
        public GeoPosition Location
        {
            get
            {
                return this.location;
            }
            set
            {
                this.location = value;
                this.OnPropertyChanged("Location");
            }
        }

        public bool DispositionLeadRequired { get; set; }

        public Guid IncidentId { get; set; }

        public Agent EventReviewer { get; set; }

        public Agent LeadReviewer { get; set; }

        public InvestigativeTeam InvestigativeTeam { get; set; }

        public bool IsVisible { get; set; }

        public bool IsLeadReview
        {
            get
            {
                return this.isLeadReview;
            }
            set
            {
                this.isLeadReview = value;
                this.OnPropertyChanged("IsLeadReview");
            }
        }

        /// <summary>
        /// The setter only notifies when the whole collection is replaced. Adding or removing items
        /// is reported by the collection's own CollectionChanged event.
        /// </summary>
        public ObservableCollection<LeadNarrative> LeadNarratives
        {
            get
            {
                return this.leadNarratives;
            }
            set
            {
                this.leadNarratives = value;
                this.OnPropertyChanged("LeadNarratives");
            }
        }

        public ObservableCollection<LeadNarrative> EventNarratives
        {
            get
            {
                return this.eventNarratives;
            }
            set
            {
                this.eventNarratives = value;
                this.OnPropertyChanged("EventNarratives");
            }
        }

        public ObservableCollection<LeadNarrative> DispositionNarratives
        {
            get
            {
                return this.dispositionNarratives;
            }
            set
            {
                this.dispositionNarratives = value;
                this.OnPropertyChanged("DispositionNarratives");
            }
        }

        public ObservableCollection<Tip> Tips
        {
            get
            {
                return this.tips;
            }
            set
            {
                this.tips = value;
                this.OnPropertyChanged("Tips");
            }
        }

        public ObservableCollection<DigitalArtifact> DigitalArtifacts
        {
            get
            {
                return this.digitalArtifacts;
            }
            set
            {
                this.digitalArtifacts = value;
                this.OnPropertyChanged("DigitalArtifacts");
            }
        }

        /// <summary>
        /// Typed as object, so any value can be stored here, and readers must cast to whatever type
        /// the caller assigned.
        /// </summary>
        public object Category
        {
            get
            {
                return this.category;
            }
            set
            {
                this.category = value;
                this.OnPropertyChanged("Category");
            }
        }

        public bool IsOpenPopup
        {
            get
            {
                return this.isOpenPopup;
            }
            set
            {
                this.isOpenPopup = value;
                this.OnPropertyChanged("IsOpenPopup");
            }
        }

        /// <summary>
        /// Plain auto-property that raises no PropertyChanged, so a view bound to TipId will not
        /// refresh when it changes.
        /// </summary>
        public Guid TipId { get; set; }
    }
}
