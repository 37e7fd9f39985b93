using ZaltaTo.Captin.Models.Agency;
using Models.Brief;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Models.Lead
{
    /// <summary>
    /// The investigative lead narrative
    /// </summary>
    [Preserve(AllMembers = true)]
    public class LeadNarrative : ZaltaTo.Captin.Models.BaseModel
    {
        /// <summary>
        /// The text
        /// </summary>
        private string text;

        /// <summary>
        /// Initializes a new instance of the <see cref="LeadNarrative" /> class.
        /// </summary>
        public LeadNarrative()
        {
           // The list is never null after construction. List<T> raises no change notifications,
           // unlike the ObservableCollection on InvestigativeLead.
           DigitalArtifacts = new List<DigitalArtifact>();
        }

        /// <summary>
        /// This is a plain Guid, and nothing here ties it to the lead whose collection holds this
        /// narrative.
        /// </summary>
        public Guid InvestigativeLeadId { get; set; }

        public Guid AgentId { get; set; }

        public Agent Agent { get; set; }

        public DateTime TimeStamp { get; set; }

        public string Text
        {
            get => this.text;
            set
            {
                this.text = value;
                this.OnPropertyChanged(nameof(Text));
            }
        }

        public List<DigitalArtifact> DigitalArtifacts { get; set; }
    }
}
