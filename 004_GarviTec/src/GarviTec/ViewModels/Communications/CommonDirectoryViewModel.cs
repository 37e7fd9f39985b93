/*
 * Loads the agency list and then the agents of one agency, or of every agency, filtered by status
 * (active, inactive or both), for a directory screen. SetDefaultValues must run first: it resolves
 * captinClient, builds the status choices and posts GetAllAgencies to the main thread.
 * GetAllAgencies fills IncidentAgencies and restores the agency and status saved in
 * Application.Current.Properties. It then calls one of SetActiveAgents, SetDeactivatedAgents or
 * SetAllAgents. Each of those writes its result to SelectedIncidentAgents and Members and updates
 * IsEmptyMessageVisible. All requests share one cancellation token, and popups for failed requests
 * are suppressed once that token is cancelled.
 */
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Asset;
using ZaltaTo.Captin.Models.Directory;
using Syncfusion.SfRotator.XForms;
using Syncfusion.XForms.ComboBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GarviTec.DependencyInjection;
using GarviTec.Events;
using GarviTec.Helper;
using GarviTec.TorrerioDatas;
using GarviTec.ViewModels;
using ZaltaTo.Captin.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels.Communications
{
    [Preserve(AllMembers = true)]
    public class CommonDirectoryViewModel : BaseViewModel
    {
        /// <summary>
        /// After each agent load this holds the same collection instance as SelectedIncidentAgents,
        /// so changes to one are seen through the other.
        /// </summary>
        private ObservableCollection<Agent> members = new ObservableCollection<Agent>();
        private ObservableCollection<object> selectedMembers = new ObservableCollection<object>();
        private ObservableCollection<Agency> incidentAgencies = new ObservableCollection<Agency>();        
        private bool isEmptyMessageVisible;
        /// <summary>
        /// SetDefaultValues sets this to true, and GetAllAgencies sets it back to false once
        /// IncidentAgencies is built. It stays true if the agency request fails or throws before
        /// that point.
        /// </summary>
        public bool IsInitialized;
        private Agency selectedAgency;
        private string selectedStatus;
        private ObservableCollection<Agent> selectedIncidentAgents = new ObservableCollection<Agent>();
        /// <summary>
        /// One token is shared by every request in this class. If cancellation has been requested,
        /// failed responses end quietly instead of showing a popup.
        /// </summary>
        CancellationTokenSource cancelToken;

        /// <summary>
        /// This is null until SetDefaultValues resolves it from the container. Every request method
        /// calls it, so they all depend on that call having run first.
        /// </summary>
        public CaptinClientXamarinForms captinClient;
       

        public CommonDirectoryViewModel()
        {
            cancelToken = new CancellationTokenSource();
        }

        /// <summary>
        /// The setter replaces the whole collection and raises the change notification. Because of
        /// this, each load publishes a fresh list instead of editing the old one.
        /// </summary>
        public ObservableCollection<Agent> Members
        {
            get { return members; }
            set
            {
                members = value;
                OnPropertyChanged("Members");
            }
        }

        public ObservableCollection<object> SelectedMembers
        {
            get
            {
                return selectedMembers;
            }
            set
            {
                selectedMembers = value;
                OnPropertyChanged("SelectedMembers");
            }
        }

        public ObservableCollection<string> Status { get; set; }

        public ObservableCollection<Agency> IncidentAgencies
        {
            get { return incidentAgencies; }
            set
            {
                incidentAgencies = value;
                OnPropertyChanged("IncidentAgencies");
            }
        }

        public Agency SelectedAgency
        {
            get { return selectedAgency; }
            set
            {
                selectedAgency = value;
                OnPropertyChanged("SelectedAgency");
            }
        }

        public string SelectedStatus
        {
            get { return selectedStatus; }
            set
            {
                selectedStatus = value;
                OnPropertyChanged("SelectedStatus");
            }
        }

        public ObservableCollection<Agent> SelectedIncidentAgents
        {
            get { return selectedIncidentAgents; }
            set
            {
                selectedIncidentAgents = value;
                OnPropertyChanged("SelectedIncidentAgents");
            }
        }

        public bool IsEmptyMessageVisible
        {
            get
            {
                return isEmptyMessageVisible;
            }

            set
            {
                isEmptyMessageVisible = value;
                OnPropertyChanged("IsEmptyMessageVisible");
            }
        }
        

        /// <summary>
        /// SetDefaultValues
        /// </summary>
        public void SetDefaultValues()
        {
            // The agency load is posted to the main thread rather than awaited, so this method
            // returns before the agencies arrive. The posted work uses captinClient, which is only
            // assigned further down in this method.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetAllAgencies();
            });

            IsInitialized = true;
            
            captinClient =  Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;

            // This is a placeholder selection until GetAllAgencies replaces it with an entry from
            // IncidentAgencies or with the restored agency.
            SelectedAgency = new Agency();

            // The choices are listed in the order Active, Inactive, All, and Active (index 0) is
            // the default. GetAllAgencies may overwrite that default with a saved status.
            Status = new ObservableCollection<string>();
            Status.Add(OfficerStatus.Active.GetDescription());
            Status.Add(OfficerStatus.Inactive.GetDescription());
            Status.Add(OfficerStatus.All.GetDescription());
            SelectedStatus = Status[0];
        }


        /// <summary>
        /// Fetches every agency, sorts it by name into IncidentAgencies, then picks the agency and
        /// status and loads the matching agents. Any exception, including one thrown by the agent
        /// loaders' own popups, ends in the catch block, which signs the user out.
        /// </summary>
        public async Task GetAllAgencies()
        {
            try
            {
                IsBusy = true;
                ApiResult<List<Agency>> response = await captinClient.GetAllAgencies(TorrerioData.AuthToken, cancelToken.Token);

                if (response != null && response.Success)
                {
                    // The list is sorted by Name before the pseudo-entry is added, so the "All"
                    // entry is never mixed into the alphabetical order.
                    response.Data = response.Data.OrderBy(s => s.Name).ToList();

                    IncidentAgencies = new ObservableCollection<Agency>();
                    // An "All" entry with no Id is put first only when there are more than two
                    // agencies. For example, three agencies give four entries with "All" at index
                    // 0, while two agencies give just those two.
                    if(response.Data.Count > 2)
                    {
                        var IncidentOfficerAgencyAll = new Agency() { Name = OfficerStatus.All.GetDescription() };
                        IncidentAgencies.Add(IncidentOfficerAgencyAll);
                    }
                    
                    foreach (var agency in response.Data)
                    {
                        IncidentAgencies.Add(agency);
                    }

                    IsInitialized = false;

                    // Restoring needs both keys. If either key is missing, the default branch
                    // below is used.
                    if (Application.Current.Properties.ContainsKey("Directory_SelectedAgency") && Application.Current.Properties.ContainsKey("Directory_SelectedStatus"))
                    {
                        // The stored value is parsed with the Guid constructor. A malformed string
                        // throws FormatException here, which leads to the sign-out path in the
                        // catch block.
                        Guid selectedAgencyId = new Guid(Application.Current.Properties["Directory_SelectedAgency"].ToString());
                        string selectedStatus = Application.Current.Properties["Directory_SelectedStatus"].ToString();

                        // FirstOrDefault returns null when no entry has the saved Id. In that case
                        // the agent loader then fails on SelectedAgency.Id and shows
                        // NullErrorMessage.
                        SelectedAgency = IncidentAgencies.FirstOrDefault(s => s.Id == selectedAgencyId);
                        SelectedStatus = selectedStatus ?? OfficerStatus.All.GetDescription();

                        // The saved status chooses the loader. A string that matches none of the
                        // three descriptions leaves the agent list as it was.
                        if (SelectedStatus == OfficerStatus.Active.GetDescription())
                        {
                            await SetActiveAgents();
                        }
                        else if (SelectedStatus == OfficerStatus.Inactive.GetDescription())
                        {
                            await SetDeactivatedAgents();
                        }
                        else if (SelectedStatus == OfficerStatus.All.GetDescription())
                        {
                            await SetAllAgents();
                        }
                    }

                    else
                    {
                        // Index 0 is the "All" entry when there are more than two agencies, and
                        // otherwise the alphabetically first agency. With zero agencies this index
                        // throws and control goes to the catch block.
                        SelectedAgency = IncidentAgencies[0];
                        await SetActiveAgents();
                    }
                }
                else if (!response.Success && !cancelToken.IsCancellationRequested)
                {
                    await ShowPopup("Alert", response.Message, "Ok");
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Any failure here clears the auth token and broadcasts "Signout" through
                // MessagingCenter, after the user dismisses the alert.
                IsBusy = false;
                await ShowPopup("Alert", KeyNotFoundMessage, "OK");
                TorrerioData.AuthToken = null;
                MessagingCenter.Send<object>(Application.Current, "Signout");
            }
        }
        

        /// <summary>
        /// Loads the active agents and removes the device user's own entry, matched by
        /// TorrerioData.AgentId. For a real agency, the response is also filtered to that agency's
        /// Id.
        /// </summary>
        public async Task SetActiveAgents()
        {
            try
            {
                IsBusy = true;
                // The boolean is true only when the selected entry is named "All", so the request
                // asks for agents across every agency.
                ApiResult<List<Agent>> response = await captinClient.GetActiveAgentsByAgency(SelectedAgency.Id, SelectedAgency.Name == "All" ? true: false, TorrerioData.AuthToken, cancelToken.Token);

                if (response != null && response.Success)
                {
                    if (SelectedAgency.Name == OfficerStatus.All.GetDescription())
                    {
                        SelectedIncidentAgents = new ObservableCollection<Agent>(response.Data);
                        var deviceUser = SelectedIncidentAgents.Where(x => x.Id == TorrerioData.AgentId).FirstOrDefault();
                        if (deviceUser != null)
                            SelectedIncidentAgents.Remove(deviceUser);
                    }
                    else
                    {
                        // The response is filtered again by AgencyID here, so agents of other
                        // agencies returned by the service are not shown.
                        var filteredAgents = response.Data.Where(x => x.AgencyID == SelectedAgency.Id).ToList();
                        var deviceUser = filteredAgents.Where(x => x.Id == TorrerioData.AgentId).FirstOrDefault();

                        if (deviceUser != null)
                            filteredAgents.Remove(deviceUser);

                        SelectedIncidentAgents = new ObservableCollection<Agent>(filteredAgents);
                    }

                    Members = SelectedIncidentAgents;
                }
                else if (!response.Success && !cancelToken.IsCancellationRequested)
                {
                    await ShowPopup("Alert", response.Message, "Ok");
                }
                IsBusy = false;

                // The empty message is updated only when the selected agency has a name. The
                // placeholder set in SetDefaultValues leaves the flag unchanged.
                if (SelectedAgency.Name != null)
                {
                    IsEmptyMessageVisible = !SelectedIncidentAgents.Any();
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                // A null SelectedAgency makes the first dereference above throw. That case gets
                // NullErrorMessage, and every other exception gets ErrorMessage.
                await ShowPopup("Alert", SelectedAgency == null ? NullErrorMessage : ErrorMessage, "OK");
            }
        }

        /// <summary>
        /// Mirrors SetActiveAgents in every step but uses the inactive-agents request.
        /// </summary>
        public async Task SetDeactivatedAgents()

        {
            try
            {
                IsBusy = true;
                ApiResult<List<Agent>> response = await captinClient.GetInActiveAgentsByAgency(SelectedAgency.Id, SelectedAgency.Name == "All" ? true : false, TorrerioData.AuthToken, cancelToken.Token);

                if (response != null && response.Success)
                {
                    if (SelectedAgency.Name == OfficerStatus.All.GetDescription())
                    {
                        SelectedIncidentAgents = new ObservableCollection<Agent>(response.Data);
                        var deviceUser = SelectedIncidentAgents.Where(x => x.Id == TorrerioData.AgentId).FirstOrDefault();
                        if (deviceUser != null)
                            SelectedIncidentAgents.Remove(deviceUser);
                    }
                    else
                    {
                        var filteredAgents = response.Data.Where(x => x.AgencyID == SelectedAgency.Id).ToList();
                        var deviceUser = filteredAgents.Where(x => x.Id == TorrerioData.AgentId).FirstOrDefault();
                        if (deviceUser != null)
                            filteredAgents.Remove(deviceUser);

                        SelectedIncidentAgents = new ObservableCollection<Agent>(filteredAgents);
                    }

                    Members = SelectedIncidentAgents;
                }
                else if (!response.Success && !cancelToken.IsCancellationRequested)
                {
                    await ShowPopup("Alert", response.Message, "Ok");
                }
                IsBusy = false;

                if (SelectedAgency.Name != null)
                {
                    IsEmptyMessageVisible = !SelectedIncidentAgents.Any();
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await ShowPopup("Alert", SelectedAgency == null ? NullErrorMessage : ErrorMessage, "OK");
            }
        }

        /// <summary>
        /// Requests active and then inactive agents one after the other and merges them. The list
        /// is published only when both requests succeed.
        /// </summary>
        public async Task SetAllAgents()

        {
            try
            {
                IsBusy = true;

                ApiResult<List<Agent>> activatedresponse = await captinClient.GetActiveAgentsByAgency(SelectedAgency.Id, (SelectedAgency.Name == "All") ? true : false, TorrerioData.AuthToken, cancelToken.Token);
                ApiResult<List<Agent>> response = await captinClient.GetInActiveAgentsByAgency(SelectedAgency.Id, (SelectedAgency.Name == "All") ? true : false, TorrerioData.AuthToken, cancelToken.Token);

                if (activatedresponse != null && activatedresponse.Success && response != null && response.Success)
                {
                    if (SelectedAgency.Name == OfficerStatus.All.GetDescription())
                    {
                        var activate = new ObservableCollection<Agent>(activatedresponse.Data);
                        var deActivate = new ObservableCollection<Agent>(response.Data);
                        // Union keeps the active agents first and drops inactive entries that
                        // compare equal under Agent's equality, so duplicates are removed only if
                        // Agent defines equality that way.
                        SelectedIncidentAgents = new ObservableCollection<Agent>(activate.Union(deActivate));
                        var deviceUser = SelectedIncidentAgents.Where(x => x.Id == TorrerioData.AgentId).FirstOrDefault();
                        if (deviceUser != null)
                            SelectedIncidentAgents.Remove(deviceUser);
                    }
                    else
                    {

                        var activatedAgents = activatedresponse.Data;
                        var deactivatedAgents = response.Data;

                        // For a single agency the merge happens before the AgencyID filter. For
                        // example, active [A1, B1] and inactive [A2] for agency A become [A1, A2].
                        var finalList = activatedAgents.Union(deactivatedAgents).Where(x => x.AgencyID == SelectedAgency.Id).ToList();
                        var deviceUser = finalList.Where(x => x.Id == TorrerioData.AgentId).FirstOrDefault();
                        if (deviceUser != null)
                            finalList.Remove(deviceUser);
                        SelectedIncidentAgents = new ObservableCollection<Agent>(finalList);
                    }
                    Members = SelectedIncidentAgents;
                }
                else if (!activatedresponse.Success || !response.Success)
                {
                    if (!cancelToken.IsCancellationRequested)
                    {
                        // When both requests failed, only the active-agents message is shown.
                        await ShowPopup("Alert", !activatedresponse.Success ? activatedresponse.Message : response.Message, "Ok");
                    }
                }
                IsBusy = false;

                // Like the other loaders, this skips the empty-message update for an unnamed
                // selection. After a failed request the previous SelectedIncidentAgents decides
                // the flag.
                if (SelectedAgency.Name != null)
                {
                    IsEmptyMessageVisible = !SelectedIncidentAgents.Any();
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                await ShowPopup("Alert", SelectedAgency == null ? NullErrorMessage : ErrorMessage, "OK");
            }
        }
    }
}
