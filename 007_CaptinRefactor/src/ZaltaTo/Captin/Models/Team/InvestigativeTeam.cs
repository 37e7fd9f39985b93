/*
 * Models a team tied to an incident, holding its agents, its leads and view state such as selected
 * officers, a validity flag and a Thickness value. Create gives a fresh Id and the incident link.
 * The constructor supplies empty lists and collections, so a new team never starts with null
 * lists. Only the four backed properties notify bindings when they change.
 */
namespace ZaltaTo.Captin.Models.Team
{
    using ZaltaTo.Captin.Models.Agency;
    using global::Models.Lead;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    [Preserve(AllMembers = true)]
    public class InvestigativeTeam : BaseModel
    {
        private Thickness cornerRadius;
        private ObservableCollection<object> selectedOfficers;
        private ObservableCollection<Agent> agencyTeamOfficers;
        private bool isNotValid;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvestigativeTeam"/> class.
        /// </summary>
        public InvestigativeTeam()
        {
            // Agents and InvestigativeLeads are plain lists without change events, unlike the two
            // observable collections below.
            this.Agents = new List<Agent>();
            this.InvestigativeLeads = new List<InvestigativeLead>();
            this.AgencyTeamOfficers = new ObservableCollection<Agent>();
            this.SelectedOfficers = new ObservableCollection<object>();
        }

        /// <summary>
        /// Gets or sets the descriptor.
        /// </summary>
        /// <value>The descriptor.</value>
        public string Descriptor { get; set; }
    
        /// <summary>
        /// Gets or sets the incident id.
        /// </summary>
        /// <value>The incident id.</value>
        public Guid? IncidentId { get; set; }

        public List<Agent> Agents { get; set; }

        public List<InvestigativeLead> InvestigativeLeads { get; set; }
        public Thickness CornerRadius
        {
            get => this.cornerRadius;

            set
            {
                this.cornerRadius = value;
                this.OnPropertyChanged("CornerRadius");
            }
        }

        /// <summary>
        /// Holds items as object, so entries need not be Agent instances, and readers must cast
        /// them.
        /// </summary>
        public ObservableCollection<object> SelectedOfficers
        {
            get => this.selectedOfficers;

            set
            {
                this.selectedOfficers = value;
                this.OnPropertyChanged("SelectedOfficers");
            }
        }

        public ObservableCollection<Agent> AgencyTeamOfficers
        {
            get => this.agencyTeamOfficers;

            set
            {
                this.agencyTeamOfficers = value;
                this.OnPropertyChanged("AgencyTeamOfficers");
            }
        }

        public bool IsNotValid
        {
            get =>  this.isNotValid;

            set
            {
                this.isNotValid = value;
                this.OnPropertyChanged("IsNotValid");
            }
        }

        /// <summary>
        /// Creates the object.
        /// </summary>
        /// <param name="incidentId">The incident id.</param>
        /// <param name="description">The description.</param>
        /// <returns>InvestigativeTeam.</returns>
        public static InvestigativeTeam Create(Guid incidentId, string description)
        {
            // IncidentId becomes non-null even when Guid.Empty is passed. The constructor has
            // already created the empty collections before the initializer runs.
            return new InvestigativeTeam() 
            { 
                Id = Guid.NewGuid(), 
                IncidentId = incidentId, 
                Descriptor = description 
            };
        }
    }
}
