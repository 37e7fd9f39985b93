using GarviTec.Commands;
using GarviTec.ViewModels;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Team;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.ViewModels
{
    /// <summary>

    /// This view model holds all bindable properties for the Team feature 

    /// This feature is used to list the all persons assigned for the incident.

    /// </summary>

    [Preserve(AllMembers = true)]
    public class TeamViewModel : BaseViewModel
    {

        #region Properties

        #region Public

        /// <summary>

        /// This property holds the cancellation token

        /// </summary>

        public CancellationTokenSource cancelToken { get; set; }

        #endregion

        #region Private
        private List<Agent> teamPersons;
        private bool isEmptyMessageVisible;
        private string emptyMessage;
        private Agent seletedAgent;

        #endregion

        #endregion

        #region Commands

        /// <summary>

        /// This command is executed when a person profile is selected

        /// </summary>

        public DelegateCommand ProfileSelectionCommand { get; set; }

        #endregion

        #region Constructor

        /// <summary>

        /// This constructor initializes all the variables used

        /// </summary>

        public TeamViewModel()
        {
            TeamPersons = new List<Agent>();
            ProfileSelectionCommand = new DelegateCommand(NavigateToSelectedProfile);

            //  Check if agent is nonactive

            if (!(Application.Current.Properties.ContainsKey("IsAgentActive")
                && (bool)Application.Current.Properties["IsAgentActive"]))
            {

                //  Show empty message the list

                this.IsEmptyMessageVisible = true;

                // A missing "IsAgentActive" key counts as inactive, and this message takes
                // precedence over the access-denied one.
                EmptyMessage = activateMessage;

            }
            //Checking permission to view investigative teams 
            else if (!Permissions.CanViewInvestigativeTeamsList)
            {
                IsEmptyMessageVisible = true;
                EmptyMessage = accessDeniedMessage;
            }


            MessagingCenter.Subscribe<object, bool>(this, "CanShowFeatures", (sender, args) =>
            {
                if (!args)
                {
                    EmptyMessage = activateMessage;
                    IsEmptyMessageVisible = true;
                    return;
                }
                else if (args)
                {
                    // The list is shown only when it has persons and the permission holds.
                    // Otherwise the message tells which of the two is missing.
                    if (this.TeamPersons.Count > 0 && Permissions.CanViewInvestigativeTeamsList)
                    {
                        IsEmptyMessageVisible = false;
                        return;
                    }

                    IsEmptyMessageVisible = true;
                    EmptyMessage = Permissions.CanViewInvestigativeTeamsList ? noPersonMessage : accessDeniedMessage;
                }
            });

        }


        #endregion

        #region Public Properties

        /// <summary>

        /// This property holds the list of the persons associated to the investigative teams of the incident

        /// </summary>

        public List<Agent> TeamPersons
        {
            get => teamPersons;
            set
            {
                teamPersons = value;
                OnPropertyChanged("TeamPersons");
            }
        }
        /// <summary>

        /// This property is used to show empty message
        /// </summary>

        public bool IsEmptyMessageVisible
        {
            get => isEmptyMessageVisible;
            set
            {
                isEmptyMessageVisible = value;
                OnPropertyChanged("IsEmptyMessageVisible");
            }
        }

        /// <summary>

        /// This property is used to set the empty message
        /// </summary>

        public string EmptyMessage
        {
            get => emptyMessage;
            set
            {
                emptyMessage = value;
                OnPropertyChanged("EmptyMessage");
            }
        }

        /// <summary>

        /// This Property holds the selected Agent.
        /// </summary>

        public Agent SelectedAgent
        {
            get => seletedAgent;
            set
            {
                seletedAgent = value;
                OnPropertyChanged("SelectedAgent");

            }
        }

        #endregion

        #region Method

        /// <summary>

        /// This method navigates to the selected investigative team person's profile.

        /// </summary>

        /// <param name="obj"></param>

        private async void NavigateToSelectedProfile(object obj)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new GarviTec.Views.OfficerProfilePage(SelectedAgent));
            // Resetting after the push lets the same agent be chosen again, since the selection
            // then changes from null.
            SelectedAgent = null;
        }

        #endregion

        #region Private Fields

        private string noPersonMessage = "No persons found";    
        private string activateMessage = "Activate to view Teams";
        private string accessDeniedMessage = "No access to view the team persons";  

        #endregion

        //To get the Investigative Team Members

        public async Task GetInvestigativeTeamOfficers()
        {
            try
            {
                // The message is set before any branch so that every path that shows the empty
                // state shows the text matching the current permission.
                EmptyMessage = Permissions.CanViewInvestigativeTeamsList ? noPersonMessage : accessDeniedMessage;
                if (ZaltaTo.TORRERIO.App.IncidentId != Guid.Empty)
                {
                    //Cancellation Token which cancels the request for long time
                    cancelToken = new CancellationTokenSource();

                    //  Api Instance
                    var response = await (GarviTec.DependencyInjection.Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetTeamsByIncident(ZaltaTo.TORRERIO.App.IncidentId.ToString(), ZaltaTo.TORRERIO.App.AuthToken, cancelToken.Token);

                    if (response != null && response.Success && response.Data != null)
                    {
                        foreach (var investigativeTeam in response.Data)
                        {
                            foreach (var agent in investigativeTeam.Agents)
                            {
                                //To avoid the signed in agent
                                if (agent.Id != ZaltaTo.TORRERIO.App.AgentId && !TeamPersons.Any(s => s.Id == agent.Id))
                                {
                                    //Binding the persons
                                    int insertPosition = TeamPersons.FindIndex(a => String.Compare(a.FirstLastName, agent.FirstLastName, StringComparison.OrdinalIgnoreCase) > 0);
                                    // FindIndex returns -1 when no existing name sorts after the
                                    // new one, so the agent is appended at the end.
                                    if (insertPosition >= 0)
                                    {
                                        TeamPersons.Insert(insertPosition, agent);
                                    }
                                    else
                                    {
                                        TeamPersons.Add(agent);
                                    }
                                }
                            }

                        }

                        // Assigning a new list instance is what raises the TeamPersons change
                        // notification, because the inserts above change the same List<T> in place
                        // and List<T> raises no collection events. Without this, bound views would
                        // not show the added persons.
                        TeamPersons = new List<Agent>(TeamPersons);

                        //  Hide/show empty persons message
                        this.IsEmptyMessageVisible = !TeamPersons.Any();
                    }
                    else if (response.Success && response.Data == null)
                    {

                        TeamPersons.Clear();
                        IsEmptyMessageVisible = true;
                    }
                    else
                    {
                        IsEmptyMessageVisible = true;
                        await BaseViewModel.ShowPopup("Alert", response.Message, "Ok");
                    }

                }
                else
                {
                    TeamPersons.Clear();
                    IsEmptyMessageVisible = true;
                }

                // This check runs last so that an inactive agent always sees the activate message,
                // overriding whatever the branches above set.
                if (!(Application.Current.Properties.ContainsKey("IsAgentActive")
                 && (bool)Application.Current.Properties["IsAgentActive"]))
                {

                    //  Show empty message the list

                    this.IsEmptyMessageVisible = true;

                    EmptyMessage = activateMessage;

                }

            }
            catch (Exception ex)
            {
                // Any failure, including the service lookup, only shows a popup and leaves the
                // list and messages as they were.
                await BaseViewModel.ShowPopup("Alert", ex.Message, "Ok");
            }
        }
    }
}
