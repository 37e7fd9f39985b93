/*
 * Holds a briefing written by an agent, with its title, content, UTC creation time, priority,
 * updates and attached digital artifacts. CreateNew builds a complete new brief. The parameterless
 * constructor only ensures that both collections are non-null.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;
using ZaltaTo.Captin.Models.Agency;
using Models.Brief;

namespace ZaltaTo.Captin.Models.Brief
{
	[Preserve (AllMembers = true)]
	public class Brief : BaseModel
	{
		public Agent BriefAuthor { get; set; }
		public Guid BriefAuthorId { get; set; }
		public string Title { get; set; }
		public string Content { get; set; }
		public DateTime CreatedUTC { get; set; }
		public BriefingPriority Priority { get; set; }
        public ObservableCollection<BriefUpdate> BriefUpdates { get; set; }
        public ObservableCollection<DigitalArtifact> DigitalArtifacts { get; set; }
		public Brief()
		{
			BriefUpdates = new ObservableCollection<BriefUpdate>();
			DigitalArtifacts = new ObservableCollection<DigitalArtifact>();
		}

		/// <summary>
		/// author must not be null, because author.Id is read here, and digitalArtifacts must not
		/// be null either. Its items are copied into a new ObservableCollection, so later changes
		/// to the passed list do not show up in the brief. BriefUpdates keeps the empty collection
		/// made by the constructor, because the object initializer runs after it.
		/// </summary>
		public static Brief CreateNew(Agent author, string title, string content, System.Collections.Generic.List<DigitalArtifact> digitalArtifacts, BriefingPriority priority)
		{
			return new Brief
			{
				Id = Guid.NewGuid(),
				BriefAuthor = author,
				BriefAuthorId = author.Id,
				Title = title,
				Content = content,
				CreatedUTC = DateTime.UtcNow,
				Priority = priority,
				DigitalArtifacts = new ObservableCollection<DigitalArtifact>(digitalArtifacts)
			};
		}
	}
}
