/*
 * Holds one update posted under a brief (BriefId): its text, title, position, visibility, author,
 * and its own priority and artifacts. Only IsParentBrief and IsSelected call OnPropertyChanged
 * when set. The other properties are plain auto-properties, so changing them raises no
 * notification.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;
using ZaltaTo.Captin.Models.Agency;
using Models.Brief;

namespace ZaltaTo.Captin.Models.Brief
{
    [Preserve (AllMembers = true)]
    public class BriefUpdate : BaseModel
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public int Position { get; set; }
        public bool Visible { get; set; }
        public DateTime Created { get; set; }
        public Guid BriefId { get; set; }
        public Agent BriefUpdateAuthor { get; set; }
        public Guid BriefUpdateAuthorId { get; set; }

        #region from the old brief update backend

        private bool isParentBrief;
        public bool IsParentBrief {
			get { return isParentBrief; }
			set { 
				isParentBrief = value; 
				OnPropertyChanged (nameof (IsParentBrief));
			}
		}

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; OnPropertyChanged(nameof(IsSelected)); }
        }

        public BriefingPriority BriefingPriority { get; set; }

        public ObservableCollection<DigitalArtifact> DigitalArtifacts { get; set; }

        #endregion

        public BriefUpdate()
		{
			DigitalArtifacts = new ObservableCollection<DigitalArtifact>();
		}

        /// <summary>
        /// Gives the update a fresh Id and the passed title, text, visibility and priority.
        /// BriefId, the author fields, Position and Created keep their defaults (Guid.Empty, null,
        /// 0, DateTime.MinValue), so the caller must fill them. DigitalArtifacts is the empty
        /// collection from the constructor.
        /// </summary>
        public static BriefUpdate Create(string title, string text, bool visible, BriefingPriority priority)
        {
            return new BriefUpdate
            {
                Id = Guid.NewGuid(),
                Title = title,
                Text = text,
                Visible = visible,
                BriefingPriority = priority
            };
        }
    }
}
