/*
 * Holds a comment an agent posts on an incident, with its text, timestamp and two artifact
 * collections. One collection holds artifacts attached to the comment; the other holds bucket
 * artifacts used when posting brief comments. Both start empty and raise OnPropertyChanged when
 * replaced. Dispose empties and releases them.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Models.Brief;
using ZaltaTo.Captin.Models.Agency;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Incident
{
    [Preserve (AllMembers = true)]
    public class IncidentCommentIC : BaseModel
    {
        #region Variables 
        private ObservableCollection<DigitalArtifact> digitalArtifacts;
        private ObservableCollection<DigitalArtifact> briefCommentsBucketArtifacts;
        #endregion

        #region Properties 

        public Agent Sender { get; set; }
        public Guid IncidentId { get; set; }
        public string Comment { get; set; }
        public DateTime TimeStamp { get; set; }

        //The artifact a user attaches to an incident comment from the Discussions/Comments view
        public ObservableCollection<DigitalArtifact> DigitalArtifacts
        {
            get => digitalArtifacts;
            set
            {
                digitalArtifacts = value;
                OnPropertyChanged(nameof(DigitalArtifacts));
            }
        }

        // Bucket artifacts to use when Posting brief comments and updates on mobile
        public ObservableCollection<DigitalArtifact> BriefCommentsBucketArtifacts {
			get => briefCommentsBucketArtifacts;
			set {
				briefCommentsBucketArtifacts = value;
				OnPropertyChanged (nameof (BriefCommentsBucketArtifacts));
			}
		}

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ZaltaTo.Captin.Models.Incident.IncidentCommentIC"/> class.
        /// </summary>
        public IncidentCommentIC()
        {
            DigitalArtifacts = new ObservableCollection<DigitalArtifact>();

            BriefCommentsBucketArtifacts = new ObservableCollection<DigitalArtifact>();
        }      
        
        /// <summary>
        /// Safe to call more than once, because the null checks make a second call do nothing.
        /// Afterwards both collections are null, so any later enumerating or adding throws
        /// NullReferenceException. Each collection is cleared before being dropped, so other
        /// holders of the same instance see it empty. Each null assignment goes through the setter
        /// and raises OnPropertyChanged.
        /// </summary>
        public void Dispose()
        {
            DisposeHelper();
        }

        void DisposeHelper()
        {
            if (DigitalArtifacts != null)
            {
                DigitalArtifacts.Clear();
                DigitalArtifacts = null;
            }
            if (BriefCommentsBucketArtifacts != null)
            {
                BriefCommentsBucketArtifacts.Clear();
                BriefCommentsBucketArtifacts = null;
            }

        }
    }
}
