/*
 * Models a single tip about an incident: caller details, contact method, call timing, transcript,
 * notes, status and attached artifacts, with change notifications on most fields. Static factory
 * methods build a tip for each contact route. Each one starts from the parameterless Create, which
 * assigns a new identifier and creation time, then copies in the given values, and some of them
 * fix the contact method, affiliation or classification. AddDigitalArtifact and AddCallRecording
 * append an artifact and return the same tip for chaining. Dispose clears and releases the
 * artifact collections and drops the incident reference.
 */
using Models.Brief;
using Models.Lead;
using ZaltaTo.Captin.Models.Location;
using System;
using System.Collections.ObjectModel;
using System.IO;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Lead
{
	[Preserve (AllMembers = true)]
	public class Tip : BaseModel
	{
		/// <summary>
		/// Every tip starts with three empty artifact collections, a UTC creation time and a blank
		/// Incident, so all of these are non-null until Dispose runs.
		/// </summary>
		public Tip()
		{
			DigitalArtifacts = new ObservableCollection<DigitalArtifact>();
			CallRecordings = new ObservableCollection<DigitalArtifact>();
			TipBucketDigitalArtifacts = new ObservableCollection<DigitalArtifact>();
			CreatedDateTime = DateTime.UtcNow;
			Incident = new Incident.Incident();
		}

		/// <summary>
		/// IncidentId and the Incident object are independent: assigning one does not update the
		/// other, and the Incident setter raises no change notification.
		/// </summary>
		public Guid IncidentId { get; set; }

		private Incident.Incident incident;

		public Incident.Incident Incident
		{
			get { return incident; }
			set { incident = value; }
		}


		public Guid AgencyId { get; set; }

		public Agency.Agency Agency { get; set; }

		public LeadPriority Priority { get; set; }

		public Classification Classification { get; set; }

		public MethodOfContact MethodOfContact { get; set; }

		private string source;

		public string Source
		{
			get { return source; }
			set { source = value; OnPropertyChanged("Source"); }
		}

		private string title;

		public string Title
		{
			get { return title; }
			set { title = value; OnPropertyChanged("Title"); }
		}

		private string description;

		public string Description
		{
			get { return description; }
			set { description = value; OnPropertyChanged("Description"); }
		}



		private string firstName;

		public string FirstName
		{
			get
			{
				return firstName;
			}
			set
			{
				firstName = value; OnPropertyChanged("FirstName");
			}
		}

		private string lastName;
		public string LastName
		{
			get
			{
				return lastName;
			}

			set
			{
				lastName = value; OnPropertyChanged("LastName");
			}
		}

		/// <summary>
		/// Has no backing field; each read rebuilds the name through GetFullName.
		/// </summary>
		public string FullName
		{
			get
			{
				return GetFullName();
			}
			
		}

		private GeoPosition location;

		public GeoPosition Location
		{
			get
			{
				return location;
			}
			set { location = value; OnPropertyChanged("Location"); }
		}

		public string StreetAddress { get; set; }

		public AffiliationType AffiliationType { get; set; }

		private string affiliationComment;

		public string AffiliationComment
		{
			get { return affiliationComment; }
			set { affiliationComment = value; OnPropertyChanged("AffiliationComment"); }
		}

		private string phoneNumber;

		public string PhoneNumber
		{
			get
			{
				return phoneNumber;
			}
			set
			{
				phoneNumber = value; OnPropertyChanged("PhoneNumber");
			}
		}

        public DateTime? ReceivedUTC { get; set; }

        public Guid? CallTakerId { get; set; }

		public Guid? InvestigativeLeadId { get; set; }

		private DateTime? callStartTime;
		
		public DateTime? CallStartTime
		{
			get { return callStartTime; }
			set { callStartTime = value; OnPropertyChanged("CallStartTime"); }
		}

		private TimeSpan? callDuration;

		public TimeSpan? CallDuration
		{
			get { return callDuration; }
			set { callDuration = value; OnPropertyChanged("CallDuration"); }
		}

        public DateTime? EventUTC { get; set; }

        public string EventNarrative { get; set; }

		private string callTranscript;

		public string CallTranscript
		{
			get { return callTranscript; }
			set { callTranscript = value; OnPropertyChanged("CallTranscript"); }
		}
		public string OperatorNotes { get; set; }

		public TipStatus TipStatus { get; set; }

		public string CloseComment { get; set; }

		private ObservableCollection<DigitalArtifact> digitalArtifacts;

		public ObservableCollection<DigitalArtifact> DigitalArtifacts
		{
			get
			{
				return digitalArtifacts;
			}
			set
			{
				digitalArtifacts = value;
				OnPropertyChanged("DigitalArtifacts");
			}
		}

		private ObservableCollection<DigitalArtifact> tipsbucketArtifacts;

		public ObservableCollection<DigitalArtifact> TipBucketDigitalArtifacts
		{
			get
			{
				return tipsbucketArtifacts;
			}
			set
			{
				tipsbucketArtifacts = value;
				OnPropertyChanged("TipBucketDigitalArtifacts");
			}
		}

		public ObservableCollection<DigitalArtifact> CallRecordings { get; set; }

		private bool isSelected;

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}

			set
			{
				isSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}

		/// <summary>
		/// Appends the last name only when it is non-empty. FirstName "Ann" with LastName "Lee"
		/// gives "Ann Lee", and "Ann" with an empty or null LastName gives "Ann". Null FirstName
		/// with "Lee" gives " Lee", because interpolating null yields an empty string, and both
		/// null gives null.
		/// </summary>
		private string GetFullName()
		{
			string fullName = FirstName;
			if (!string.IsNullOrEmpty(LastName))
			{
				fullName = $"{fullName} {LastName}";

			}
			return fullName;
		}


		/// <summary>
		/// The object initializer runs after the constructor, so CreatedDateTime is overwritten
		/// with a second UtcNow reading and Id gets a fresh Guid. The constructor's blank Incident
		/// and empty collections stay in place.
		/// </summary>
		public static Tip Create()
		{
			return new Tip
			{
				Id = Guid.NewGuid(),
				CreatedDateTime = DateTime.UtcNow
			};
		}

		/// <summary>
		/// Initialize a tip with the following
		/// </summary>
		/// <returns>The tip.</returns>
		/// <param name="callTakerId">Call taker identifier.</param>
		/// <param name="phoneNumber">Phone number.</param>
		/// <param name="callDuration">Call duration.</param>
		/// <param name="location">Location.</param>
		/// <param name="firstName">First name.</param>
		/// <param name="lastName">Last name.</param>
		/// <param name="eventNarrative">Event narrative.</param>
		/// <param name="affiliationType">Affiliation type.</param>
		/// <param name="classification">Classification.</param>
		/// <param name="contactMethod">Contact method.</param>
		/// <param name="priority">Priority.</param>
		/// <param name="operatorNotes">Operator notes.</param>
		public static Tip Create
		(
			Guid callTakerId,
			string phoneNumber,
			TimeSpan? callDuration,
			string location,
			string firstName,
			string lastName,
			string eventNarrative,
			AffiliationType affiliationType,
			Classification classification,
			MethodOfContact contactMethod,
			LeadPriority priority,
			string operatorNotes,
			string callTranscript
		)
		{
			// CreatorAgentId, an inherited member, receives the call taker identifier. Location is
			// given a new GeoPosition, which reads as 0.0, 0.0, and the remaining arguments are
			// copied field by field.
			var tip = Create();

			tip.CreatorAgentId = callTakerId;
			tip.EventNarrative = eventNarrative;
			tip.Location = new GeoPosition();
			tip.AffiliationType = affiliationType;
			tip.FirstName = firstName;
			tip.LastName = lastName;
			tip.PhoneNumber = phoneNumber;
			tip.CallDuration = callDuration;
			tip.Classification = classification;
			tip.MethodOfContact = contactMethod;
			tip.Priority = priority;
			tip.OperatorNotes = operatorNotes;
			tip.CallTranscript = callTranscript;
			return tip;
		}

		public static Tip CreateTelephoneTip
		(
			Guid callTakerId,
			string phoneNumber,
			TimeSpan? callDuration,
			string location,
			string firstName,
			string lastName,
			string eventNarrative,
			AffiliationType affiliationType,
			Classification classification,
			LeadPriority priority,
			string operatorNotes,
			string callTranscript
		)
		{
			// Makes the same assignments as the general Create overload, except that the contact
			// method is always Telephone.
			var tip = Create();

			tip.CreatorAgentId = callTakerId;
			tip.EventNarrative = eventNarrative;
			tip.Location = new GeoPosition();
			tip.AffiliationType = affiliationType;
			tip.FirstName = firstName;
			tip.LastName = lastName;
			tip.PhoneNumber = phoneNumber;
			tip.CallDuration = callDuration;
			tip.Classification = classification;
			tip.MethodOfContact = MethodOfContact.Telephone;
			tip.Priority = priority;
			tip.OperatorNotes = operatorNotes;
			tip.CallTranscript = callTranscript;
			return tip;
		}

		public static Tip CreateTextTip
		(
			Guid callTakerId,
			string phoneNumber,
			string firstName,
			string lastName,
			string eventNarrative,
			AffiliationType affiliationType,
			Classification classification,
			LeadPriority priority,
			string operatorNotes
		)
		{
			// Sets no Location, CallDuration or CallTranscript, so Location keeps its null default
			// and the call fields stay null.
			var tip = Create();
			tip.CreatorAgentId = callTakerId;
			tip.EventNarrative = eventNarrative;
			tip.AffiliationType = affiliationType;
			tip.FirstName = firstName;
			tip.LastName = lastName;
			tip.PhoneNumber = phoneNumber;
			tip.Classification = classification;
			tip.MethodOfContact = MethodOfContact.Text;
			tip.Priority = priority;
			tip.OperatorNotes = operatorNotes;
			return tip;
		}

		public static Tip CreateEmailTip
		(
			Guid callTakerId,
			string phoneNumber,
			string firstName,
			string lastName,
			string eventNarrative,
			string email,
			AffiliationType affiliationType,
			Classification classification,
			LeadPriority priority,
			string operatorNotes
		)
		{
			// Builds the same tip as CreateTextTip, contact method Text included, but also assigns
			// a new GeoPosition at 0.0, 0.0, so Location is non-null.
			var tip = Create();
			tip.CreatorAgentId = callTakerId;
			tip.Location = new GeoPosition();
			tip.EventNarrative = eventNarrative;
			tip.AffiliationType = affiliationType;
			tip.FirstName = firstName;
			tip.LastName = lastName;
			tip.PhoneNumber = phoneNumber;
			tip.Classification = classification;
			tip.MethodOfContact = MethodOfContact.Text;
			tip.Priority = priority;
			tip.OperatorNotes = operatorNotes;
			return tip;
		}
		public static Tip CreateLawEnforcementTip
		(
			Guid creatorId,
			string firstName,
			string lastName,
			string phoneNumber,
			string eventNarrative
		)
		{
			// Affiliation, classification and contact method are fixed to LawEnforcement,
			// Confidential and Observation. Priority is not assigned and keeps its enum default,
			// and Location stays null.
			var tip = Create();
			tip.CreatorAgentId = creatorId;
			tip.AffiliationType = AffiliationType.LawEnforcement;
			tip.FirstName = firstName;
			tip.LastName = lastName;
			tip.PhoneNumber = phoneNumber;
			tip.Classification = Classification.Confidential;
			tip.MethodOfContact = MethodOfContact.Observation;
			tip.EventNarrative = eventNarrative;
			return tip;
		}

		/// <summary>
		/// Returns this so that calls chain, as in
		/// Tip.Create().AddDigitalArtifact(a).AddCallRecording(r). After Dispose the collections
		/// are null, and both add methods then throw NullReferenceException.
		/// </summary>
		public Tip AddDigitalArtifact(DigitalArtifact digitalArtifact)
		{
			DigitalArtifacts.Add(digitalArtifact);
			return this;
		}

		public Tip AddCallRecording(DigitalArtifact digitalArtifact)
		{
			CallRecordings.Add(digitalArtifact);
			return this;
		}

		/// <summary>
		/// Each collection is cleared before its reference is dropped, so a view bound to it
		/// receives a reset and empties. The null checks let Dispose run more than once without
		/// throwing.
		/// </summary>
		public void Dispose()
		{
			if(DigitalArtifacts != null)
			{
				DigitalArtifacts.Clear();
				DigitalArtifacts = null;
			}

			if (CallRecordings != null)
			{
				CallRecordings.Clear();
				CallRecordings = null;
			}

			if (TipBucketDigitalArtifacts != null)
			{
				TipBucketDigitalArtifacts.Clear();
				TipBucketDigitalArtifacts = null;
			}

            Incident = null;
        }
	}

    /// <summary>
    /// Carries only a file path string.
    /// </summary>
    public class FileData
    {
        public string Path { get; set; }
    }
}
