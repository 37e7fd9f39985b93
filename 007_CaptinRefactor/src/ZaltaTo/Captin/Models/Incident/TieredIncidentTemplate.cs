/*
 * Holds one tier of an incident template: its name, the cooperative agencies and agency teams
 * offered, the current selections, and UI state (corner radius, teams picker enabled, validity
 * flag). Assigning a non-null collection to SelectedCooperativeAgency calls
 * FetchAgencyTeamsBySelectedAgency. That method rebuilds CooperativeAgenciesTeams from the
 * selected agencies and removes selected teams that no longer belong. All properties except
 * Agencies and AgenciesTeams call OnPropertyChanged when set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Captin.Infrastructure;
using Captin.Infrastructure.Repositories.Agency;
using Captin.Infrastructure.Repositories.Configuration;
using Captin.Infrastructure.Repositories.Team;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Configuration;
using ZaltaTo.Captin.Models.ConfigurationManagement;
using Xamarin.Forms;

namespace ZaltaTo.Captin.Models.Incident
{
    public class TieredIncidentTemplate : BaseModel
    {

        #region Variables 

        private string templateName;
        private Thickness cornerRadius;
        private ObservableCollection<Agency.Agency> cooperativeAgencies;
        private ObservableCollection<object> selectedCooperativeAgency;
        private ObservableCollection<AgencyTeam> cooperativeAgenciesTeams;
        private ObservableCollection<object> selectedCooperativeAgenciesTeams;
        private bool isNotValid;
        private bool enableTeamsCombo;
        #endregion

        #region Properties 

        public string TemplateName
        {
            get => templateName;
            set
            {
                templateName = value;
                OnPropertyChanged(nameof(TemplateName));
            }
        }

        public List<Agency.Agency> Agencies { get; set; }
        public List<AgencyTeam> AgenciesTeams { get; set; }

        public ObservableCollection<Agency.Agency> CooperativeAgencies
        {
            get => cooperativeAgencies;
            set
            {
                cooperativeAgencies = value;
                OnPropertyChanged(nameof(CooperativeAgencies));
            }
        }

        public ObservableCollection<AgencyTeam> CooperativeAgenciesTeams
        {
            get => cooperativeAgenciesTeams;
            set
            {
                cooperativeAgenciesTeams = value;
                OnPropertyChanged(nameof(CooperativeAgenciesTeams));
            }
        }

        /// <summary>
        /// The fetch runs only when a whole collection is assigned; adding or removing items in the
        /// current collection does not trigger it. The items are typed as object but must be Agency
        /// instances, because the fetch casts them.
        /// </summary>
        public ObservableCollection<object> SelectedCooperativeAgency
        {
            get => selectedCooperativeAgency;
            set
            {
                selectedCooperativeAgency = value;
                if (selectedCooperativeAgency != null)
                {
                    FetchAgencyTeamsBySelectedAgency();
                }
                OnPropertyChanged(nameof(SelectedCooperativeAgency));
            }
        }

        public ObservableCollection<object> SelectedCooperativeAgenciesTeams
        {
            get => selectedCooperativeAgenciesTeams;
            set
            {
                selectedCooperativeAgenciesTeams = value;
                OnPropertyChanged(nameof(SelectedCooperativeAgenciesTeams));
            }
        }


        public Thickness CornerRadius
        {
            get => cornerRadius;
            set
            {
                cornerRadius = value;
                OnPropertyChanged(nameof(CornerRadius));
            }
        }

        public bool EnableTeamsCombo {
            get => enableTeamsCombo;
            set {
                enableTeamsCombo = value;
                OnPropertyChanged (nameof (EnableTeamsCombo));
            }

        }

        public bool IsNotValid
        {
            get => isNotValid;
            set
            {
                isNotValid = value;
                OnPropertyChanged(nameof(IsNotValid));
            }
        }

        #endregion


        #region Constructor
        /// <summary>
        /// Order matters here. CooperativeAgenciesTeams is created before
        /// SelectedCooperativeAgency, because assigning the empty selection runs the fetch, which
        /// reads that list. At that moment SelectedCooperativeAgenciesTeams is still null, which
        /// the fetch checks for, so the call changes nothing.
        /// </summary>
        public TieredIncidentTemplate()
        {   
            Agencies = new List<Agency.Agency>();
            AgenciesTeams = new List<AgencyTeam>();
            CooperativeAgencies = new ObservableCollection<Agency.Agency>();
            CooperativeAgenciesTeams = new ObservableCollection<AgencyTeam>();
            SelectedCooperativeAgency = new ObservableCollection<object>();
            SelectedCooperativeAgenciesTeams = new ObservableCollection<object>();
        }
        #endregion


        #region Methods

        /// <summary>
        /// Moves every team of every selected agency to the front of CooperativeAgenciesTeams,
        /// counting them in init. It then trims the list from the end until only init entries
        /// remain, which removes teams left over from agencies no longer selected. For example,
        /// with list [A1, A2, B1] and only agency B (team B1) selected, B1 moves to the front
        /// giving [B1, A1, A2]. init is 1, so A2 and then A1 are removed, leaving [B1].
        /// </summary>
        private void FetchAgencyTeamsBySelectedAgency()
        {
            int init = 0;

            foreach (Agency.Agency agency in SelectedCooperativeAgency.Cast<Agency.Agency>())
            {
                foreach (var team in agency.AgencyTeams)
                {
                    init++;
                    // Teams are matched by Id. A new team is inserted at index 0; a known one is
                    // removed and reinserted at index 0. As a result, the front block ends in
                    // reverse visiting order.
                    if (!CooperativeAgenciesTeams.Any(s => s.Id == team.Id))
                    {
                        CooperativeAgenciesTeams.Insert(0, team);
                        continue;
                    }
                    CooperativeAgenciesTeams.Remove(team);
                    CooperativeAgenciesTeams.Insert(0, team);
                }
            }

            // This is computed from the list as it stands before the trim below.
            EnableTeamsCombo = CooperativeAgenciesTeams.Any();

            // Each pass removes the last entry. Any selected team with the same Id is removed
            // first from SelectedCooperativeAgenciesTeams, iterating a ToList copy, since removing
            // from the collection being enumerated would throw.
            while (init < CooperativeAgenciesTeams.Count)
            {
                int last = CooperativeAgenciesTeams.Count - 1;
                if (last >= 0)
                {
                    AgencyTeam currentAgency = CooperativeAgenciesTeams[last];
                    if (SelectedCooperativeAgenciesTeams != null)
                    {
                        foreach (AgencyTeam agencyTeam in SelectedCooperativeAgenciesTeams.Cast<AgencyTeam>().ToList())
                        {
                            if (agencyTeam.Id == currentAgency.Id)
                            {
                                SelectedCooperativeAgenciesTeams.Remove(agencyTeam);
                            }
                        }
                    }
                        CooperativeAgenciesTeams.Remove(currentAgency);
                }
            }

            // Assigning a new collection with the remaining items goes through the setter, so one
            // OnPropertyChanged reports the whole updated selection.
            if (SelectedCooperativeAgenciesTeams != null)
            {
                SelectedCooperativeAgenciesTeams = new ObservableCollection<object>(SelectedCooperativeAgenciesTeams);
            }
        }
        #endregion
    }
}
