/*
 * Holds the bindable list of investigative leads for the current incident, fetched page by page
 * through the Captin client, together with the empty-list message and the busy flags the page
 * binds to. The constructor wires the commands and picks the first empty message from the
 * "IsAgentActive" application property and Permissions. It also subscribes to "CanShowFeatures" so
 * that message tracks later activation changes. GetInvestigativeLead fetches a page using the
 * shared skip and take fields, merges it into Leads by Id, updates the empty state, broadcasts the
 * list as a "Leads" message and moves the offset forward. LoadMoreLeads drives it in load-more
 * mode, a tapped lead is sent on as a "LeadDetailTabbedPage" message, and the group chat command
 * opens a chat with the lead's team.
 */
using Models.Lead;
using GarviTec;
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.ViewModels;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class LeadViewModel : GarviTec.ViewModels.BaseViewModel
    {
        private ObservableCollection<InvestigativeLead> leads;

        private bool isEmptyMessageVisible;

        private string emptyMessage;

        private string noLeadMessage = "No leads found";

        /// <summary>
        /// Created once in the constructor; its token goes to every client call here and is checked
        /// before error popups are shown.
        /// </summary>
        private CancellationTokenSource cancelToken;

        private bool isLoadMoreLeads;

        /// <summary>
        /// Offset of the next page to request; each successful non-empty page adds its item count
        /// to it.
        /// </summary>
        private int skip;

        /// <summary>
        /// Page size; starts at TorrerioData.LoadItemCount and is reset to it by LoadMoreLeads.
        /// </summary>
        private int take = TorrerioData.LoadItemCount;

        private string activateMessage = "Activate to view Leads";

        private string accessDeniedMessage = "No access to view leads";

        private bool isLeadBusy;

        public LeadViewModel()
        {
            this.cancelToken = new CancellationTokenSource();
            this.LeadSelectedCommand = new DelegateCommand(this.SelectedLead);
            this.LoadMoreLeadsCommand = new DelegateCommand(this.LoadMoreLeads);
            this.InitiateGroupChatWithTeamCommand = new DelegateCommand(this.CreateGroupChatWithInvestigativeTeamOfficers);
            this.Leads = new ObservableCollection<InvestigativeLead>();

            // A missing key counts as inactive, and ContainsKey keeps the cast from running on a
            // missing entry. Activation is checked before permission, so an inactive agent sees
            // the activation text whatever their permission.
            var canActivateProperty = Application.Current.Properties.ContainsKey("IsAgentActive") && (bool)Application.Current.Properties["IsAgentActive"];
            if (!canActivateProperty)
            {
                this.IsEmptyMessageVisible = true;
                this.EmptyMessage = this.activateMessage;
            }
            else if (!Permissions.CanViewLeadsList)
            {
                this.IsEmptyMessageVisible = true;
                this.EmptyMessage = this.accessDeniedMessage;
            }

            // When false arrives, the activation text is shown; when true arrives, the message is
            // hidden only if leads are already loaded and the list may be viewed, otherwise it
            // shows either the no-leads or the access-denied text.
            MessagingCenter.Subscribe<object, bool>(this, "CanShowFeatures", (sender, args) =>
            {
                if (!args)
                {
                    this.EmptyMessage = this.activateMessage;
                    this.IsEmptyMessageVisible = true;
                    return;
                }

                if (args)
                {
                    if (this.Leads.Count > 0 && Permissions.CanViewLeadsList)
                    {
                        this.IsEmptyMessageVisible = false;
                    }
                    else
                    {
                        this.IsEmptyMessageVisible = true;
                        this.EmptyMessage = Permissions.CanViewLeadsList ? this.noLeadMessage : this.accessDeniedMessage;
                    }
                }
            });
        }

        public DelegateCommand LeadSelectedCommand { get; set; }

        public DelegateCommand LoadMoreLeadsCommand { get; set; }

        public ICommand InitiateGroupChatWithTeamCommand { get; set; }
        /// <summary>
        /// The setter raises a change for the whole property because GetInvestigativeLead replaces
        /// the instance when the first page arrives.
        /// </summary>
        public ObservableCollection<InvestigativeLead> Leads
        {
            get
            {
                return this.leads;
            }
            set
            {
                this.leads = value;
                this.OnPropertyChanged(nameof(this.Leads));
            }
        }

        public bool IsEmptyMessageVisible
        {
            get
            {
                return this.isEmptyMessageVisible;
            }
            set
            {
                this.isEmptyMessageVisible = value;
                this.OnPropertyChanged(nameof(this.IsEmptyMessageVisible));
            }
        }

        public string EmptyMessage
        {
            get
            {
                return this.emptyMessage;
            }
            set
            {
                this.emptyMessage = value;
                this.OnPropertyChanged(nameof(this.EmptyMessage));
            }
        }

        /// <summary>
        /// Drives the load-more indicator; it is set by LoadMoreLeads and by load-more calls, and
        /// cleared on every exit path of GetInvestigativeLead.
        /// </summary>
        public bool IsLoadMoreLeads
        {
            get
            {
                return this.isLoadMoreLeads;
            }

            set
            {
                this.isLoadMoreLeads = value;
                this.OnPropertyChanged(nameof(this.IsLoadMoreLeads));
            }
        }

        /// <summary>
        /// True while a group chat is being created for a lead.
        /// </summary>
        public bool IsLeadBusy
        {
            get
            {
                return this.isLeadBusy;
            }

            set
            {
                this.isLeadBusy = value;
                this.OnPropertyChanged(nameof(this.IsLeadBusy));
            }
        }

        /// <summary>
        /// Expects the Syncfusion tap event arguments and forwards their item data as the lead to
        /// open.
        /// </summary>
        private void SelectedLead(object obj)
        {
            var sfwidget = obj as Syncfusion.ListView.XForms.ItemTappedEventArgs;
            var lead = sfwidget.ItemData as InvestigativeLead;
            MessagingCenter.Send<object, InvestigativeLead>(this, "LeadDetailTabbedPage", lead);
        }

        /// <summary>
        /// With no incident set, the list is cleared and the empty message is shown. Otherwise one
        /// page is fetched and merged, and the empty state is set from the result. Failures are
        /// reported in a popup unless the shared token was cancelled, and whenever the agent is
        /// inactive the activation text replaces the empty message at the end.
        /// </summary>
        public async Task GetInvestigativeLead(bool isLoadMoreItems = false, int skip = 0, int take = 0)
        {
            try
            {
                if (TorrerioData.IncidentId != Guid.Empty)
                {
                    if (isLoadMoreItems)
                    {
                        if (!this.IsLoadMoreLeads)
                        {
                            this.IsLoadMoreLeads = true;
                        }
                    }

                    // When both arguments are zero, the stored offset and page size are reused, so
                    // the request continues from the last page. For example, with a page size of
                    // 20 the first call asks for skip 0 take 20; if 20 leads arrive, the next call
                    // asks for skip 20.
                    if (skip > 0 || take > 0)
                    {
                        this.skip = skip;
                        this.take = take;
                    }

                    // The client is resolved from the container on every call rather than kept in
                    // a field.
                    var client = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                    var result = await client.GetLeadsByIncident(TorrerioData.IncidentId.ToString(), TorrerioData.AgentId.ToString(), TorrerioData.AuthToken, this.cancelToken.Token, this.skip, this.take);
                    if (result != null && result.Success && result.Data != null && result.Data.Any())
                    {
                        // The first page replaces the collection in one step, raising one Leads
                        // change instead of an Add event per item.
                        if (!this.Leads.Any())
                        {
                            this.Leads = new ObservableCollection<InvestigativeLead>(result.Data);
                        }
                        else
                        {
                            // Leads already present by Id keep their instance and get only Title
                            // and Description updated; new Ids are appended at the end.
                            foreach (var lead in result.Data)
                            {
                                if (!this.Leads.Any(s => s.Id == lead.Id))
                                {
                                    this.Leads.Add(lead);
                                }
                                else if (this.Leads.Any(s => s.Id == lead.Id))
                                {
                                    var newLead = this.Leads.First(s => s.Id == lead.Id);
                                    if (newLead != null)
                                    {
                                        newLead.Title = lead.Title;
                                        newLead.Description = lead.Description;
                                    }
                                }
                            }

                            // remove any local leads that aren't in the DB
                            var unusedLeads = this.Leads.Where(s => !result.Data.Any(x => x.Id == s.Id));
                            // Pruning happens only on a refresh, not on load-more. It removes
                            // local leads whose Id is absent from this page, and ToList snapshots
                            // the lazy query first because it reads Leads while Remove changes it.
                            if (!isLoadMoreItems && unusedLeads != null && unusedLeads.Any())
                            {
                                foreach (var lead in unusedLeads.ToList())
                                {
                                    this.Leads.Remove(lead);
                                }
                            }
                        }

                        if (this.Leads.Count == 0)
                        {
                            this.IsEmptyMessageVisible = true;
                            this.EmptyMessage = Permissions.CanViewLeadsList ? this.noLeadMessage : this.accessDeniedMessage;
                        }
                        else
                        {
                            this.IsEmptyMessageVisible = false;
                        }

                        MessagingCenter.Send(this, "Leads", this.Leads);
                        this.IsLoadMoreLeads = false;
                        // The count includes leads that were already present and only updated, so
                        // the offset follows the server's paging, not how many were added.
                        this.skip += result.Data.Count;
                    }
                    else if (!result.Success)
                    {
                        // Failed request: the list is kept, so the empty message appears only if
                        // nothing was loaded before.
                        this.IsLoadMoreLeads = false;
                        if (this.Leads.Count == 0)
                        {
                            this.IsEmptyMessageVisible = true;
                            this.EmptyMessage = Permissions.CanViewLeadsList ? this.noLeadMessage : this.accessDeniedMessage;
                        }
                        else
                        {
                            this.IsEmptyMessageVisible = false;
                        }

                        if (!this.cancelToken.IsCancellationRequested)
                        {
                            await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", result.Message, "Ok");
                        }
                    }
                    else if (result.Success && result.Data == null)
                    {
                        // Success with no data list ends paging without touching the loaded leads.
                        this.IsLoadMoreLeads = false;
                        if (this.Leads.Count == 0)
                        {
                            this.IsEmptyMessageVisible = true;
                            this.EmptyMessage = Permissions.CanViewLeadsList ? this.noLeadMessage : this.accessDeniedMessage;
                        }
                        else
                        {
                            this.IsEmptyMessageVisible = false;
                        }
                    }
                    else if (this.Leads.Count == 0)
                    {
                        // Reached on success with an empty data list.
                        this.IsEmptyMessageVisible = true;
                        this.EmptyMessage = Permissions.CanViewLeadsList ? this.noLeadMessage : this.accessDeniedMessage;
                    }
                    else
                    {
                        this.IsEmptyMessageVisible = false;
                    }

                    // Cleared again so every branch above leaves the load-more indicator off.
                    this.IsLoadMoreLeads = false;
                }
                else
                {
                    // No incident assigned: the list is emptied, and the popup is shown only to an
                    // active agent.
                    this.IsLoadMoreLeads = false;
                    this.IsEmptyMessageVisible = true;
                    this.EmptyMessage = Permissions.CanViewLeadsList ? this.noLeadMessage : this.accessDeniedMessage;
                    this.Leads.Clear();
                    var canShow = Application.Current.Properties.ContainsKey("IsAgentActive") && (bool)Application.Current.Properties["IsAgentActive"];
                    if (canShow)
                    {
                        await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", AppResource.IncidentNotAssignedMessage, "Ok");
                    }
                }

                // Runs after any branch, so an inactive agent always ends on the activation text,
                // even when leads were loaded.
                if (!(Application.Current.Properties.ContainsKey("IsAgentActive") && (bool)Application.Current.Properties["IsAgentActive"]))
                {
                    this.IsEmptyMessageVisible = true;
                    this.EmptyMessage = this.activateMessage;
                }
            }
            catch (Exception ex)
            {
                // The empty message state is left as it was; only the load flag is cleared before
                // the exception text is shown.
                this.IsLoadMoreLeads = false;
                await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Shows the indicator for 1.5 seconds before fetching. It restores the default page size
        /// in case an earlier call stored a different one, then passes zeros so the stored offset
        /// is used.
        /// </summary>
        private async void LoadMoreLeads(object obj)
        {
            this.IsLoadMoreLeads = true;
            await Task.Delay(1500);
            this.take = TorrerioData.LoadItemCount;
            await this.GetInvestigativeLead(true, 0, 0);
        }

        private async void CreateGroupChatWithInvestigativeTeamOfficers(object obj)
        {
            try
            {
                if (obj != null)
                {
                    if (obj is InvestigativeLead lead)
                    {
                        if (lead != null && lead.InvestigativeTeam != null)
                        {
                            this.IsLeadBusy = true;
                            var client = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                            // The chat is named after the team's Descriptor and starts with every
                            // agent of the team as a member.
                            var inviteArgs = new ZaltaTo.Captin.Messages.CaptinMessageArgs.InviteToGroupChatArgs
                            {
                                GroupName = lead.InvestigativeTeam.Descriptor,
                                InvestigativeTeamId = lead.InvestigativeTeam.Id,
                                Members = lead.InvestigativeTeam.Agents.Select(x => x.Id).ToList(),
                            };

                            // The current agent is put first in the member list, ahead of the
                            // team's agents.
                            inviteArgs.Members.Insert(0, TorrerioData.AgentId);
                            var result = await client.CreateChatGroupWithTeamOfficersAsync(inviteArgs, TorrerioData.AuthToken, this.cancelToken.Token);
                                // On success the app navigates to the new group chat by its
                                // returned Id; a failure shows a popup unless the token was
                                // cancelled.
                                if (result != null && result.Success && result.Data != null)
                                {
                                    await Application.Current.MainPage.Navigation.PushAsync(new GarviTec.Views.Communications.GroupChatPage(null, result.Data.Id));
                                }
                                else if (!result.Success && !this.cancelToken.IsCancellationRequested)
                                {
                                    await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", result.Message, "Ok");
                                }

                            // Cleared here on the normal path; the catch block clears it when the
                            // call throws.
                            this.IsLeadBusy = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.IsLeadBusy = false;
                await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", ex.Message, "Ok");
            }
        }
    }
}
