/*
 * Holds a bug report sent from a device by a reporter, with details, a bug type and attached
 * digital artifacts. BugDetails, BugType and DigitalArtifacts call OnPropertyChanged when set;
 * Device and ReporterId do not.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;
using Xamarin.Forms;
using Captin.Infrastructure.Services.File;

namespace ZaltaTo.Captin.Models.Feedback
{
	[Preserve (AllMembers = true)]
	public class BugReport:BaseModel
	{
	    private string bugDetails;
	    private BugTypes bugType;
	    /// <summary>
	    /// The global:: prefix is needed because inside ZaltaTo.Captin.Models.Feedback a bare
	    /// Models would resolve to ZaltaTo.Captin.Models rather than the top-level Models
	    /// namespace.
	    /// </summary>
	    private ObservableCollection<global::Models.Brief.DigitalArtifact> digitalArtifacts;
	    public string Device { get; set; }
	    public Guid ReporterId { get; set; }

	    public string BugDetails
	    {
		    get => bugDetails;
		    set
		    {
				bugDetails = value;
			    OnPropertyChanged(nameof(BugDetails));
			}
		}

		public BugTypes BugType
		{
			get => bugType;
			set
			{
				bugType = value;
				OnPropertyChanged(nameof(BugType));
			}
		}

		public ObservableCollection<global::Models.Brief.DigitalArtifact> DigitalArtifacts
		{
			get => digitalArtifacts;
			set
			{
				digitalArtifacts = value;
				OnPropertyChanged(nameof(DigitalArtifacts));
			}
		}

		public BugReport ()
		{
			DigitalArtifacts = new ObservableCollection<global::Models.Brief.DigitalArtifact> ();
		}
    }
}
