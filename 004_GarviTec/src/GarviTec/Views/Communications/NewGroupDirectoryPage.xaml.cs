/*
 * Code-behind for the page where agents are picked for a new group, with
 * NewGroupDirectoryViewModel holding the agent lists and the current selection. A search box
 * narrows the shown agents. Two combo boxes choose the agency and the status filter; both reload
 * agents through the view model's SetActiveAgents, SetDeactivatedAgents or SetAllAgents. Because
 * each reload replaces the list, the status handler first files the current selection into one
 * bucket per status. After the reload it rebuilds the selection from those buckets. It then writes
 * the agency id and status to Application.Current.Properties, and the next status change reads
 * that value back as the previous status.
 */
using GarviTec.Helper;
using GarviTec.ViewModels.Communications;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Directory;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class NewGroupDirectoryPage : ContentPage
    {
        /// <summary>
        /// Builds the page, gives it a fresh view model bound to this page's Navigation, and
        /// listens for the group-created message.
        /// </summary>
        public NewGroupDirectoryPage()
        {
            InitializeComponent();
            this.BindingContext = new NewGroupDirectoryViewModel(Navigation);

            // When an AddNewGroupViewModel sends "GroupInitialized", this page is removed from the
            // navigation stack rather than popped, so later back navigation skips it.
            MessagingCenter.Subscribe<AddNewGroupViewModel, bool>(this, "GroupInitialized", (sender, args) =>
            {
                Navigation.RemovePage(this);
            });
        }

        /// <summary>
        /// Back arrow tap; pops whatever page is on top of the stack, which is this page when it is
        /// showing.
        /// </summary>
        private void BackButton_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Stops the view model listening for user update and delete messages once the page goes
        /// away.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var newGroupDirectoryViewModel = this.BindingContext as NewGroupDirectoryViewModel;
            if (newGroupDirectoryViewModel != null)
            {
                // Unsubscribes only when this page is the last entry in the navigation stack at
                // that moment; in every other case the view model keeps its "UpdateUser" and
                // "DeleteUser" subscriptions.
                if (newGroupDirectoryViewModel != null && this == Navigation.NavigationStack.LastOrDefault())
                {
                    MessagingCenter.Unsubscribe<CaptinClientXamarinForms, UserDetailsArgs>(newGroupDirectoryViewModel, "UpdateUser");
                    MessagingCenter.Unsubscribe<CaptinClientXamarinForms, UserRefreshArgs>(newGroupDirectoryViewModel, "DeleteUser");
                }
            }
        }

        /// <summary>
        /// Live search: rebuilds SelectedIncidentAgents, the list the page shows, from the full
        /// Members list on every keystroke.
        /// </summary>
        private void searchDirectory_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.BindingContext != null)
            {
                var newGroupDirectoryViewModel = this.BindingContext as NewGroupDirectoryViewModel;
                if (newGroupDirectoryViewModel != null)
                {
                    // Whitespace-only text counts as empty and restores the full list (see the
                    // else branch).
                    if (!string.IsNullOrWhiteSpace(e.NewTextValue))
                    {
                        // Case-insensitive substring match on Name, done by lower-casing both
                        // sides. For example, "an" matches both "Dan" and "ANNA". A null Members
                        // list yields no matches, so the empty-message label appears.
                        var selectedMembers = newGroupDirectoryViewModel.Members == null ? new List<Agent>() : newGroupDirectoryViewModel.Members.Where(a => a.Name.ToLower().Contains(e.NewTextValue.ToLower())).ToList();

                        // On zero matches only the label is shown, and SelectedIncidentAgents
                        // keeps the results of the previous keystroke.
                        if (selectedMembers.Count > 0)
                        {
                            emptyMessageLabel.IsVisible = false;
                            newGroupDirectoryViewModel.SelectedIncidentAgents = new System.Collections.ObjectModel.ObservableCollection<Agent>(selectedMembers);
                        }
                        else
                            emptyMessageLabel.IsVisible = true;
                    }
                    else
                    {
                        // Clearing the search hides the empty label and shows all Members again,
                        // or an empty list when Members is null.
                        emptyMessageLabel.IsVisible = false;
                        newGroupDirectoryViewModel.SelectedIncidentAgents = new System.Collections.ObjectModel.ObservableCollection<Agent>((IEnumerable<Agent>)newGroupDirectoryViewModel.Members ?? new List<Agent>());
                    }
                }
            }
        }


        /// <summary>
        /// A new agency reloads agents using the status that is already selected, then remembers
        /// the choice.
        /// </summary>
        private async void agencyComboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            if (this.BindingContext != null)
            {
                var newGroupDirectoryViewModel = this.BindingContext as NewGroupDirectoryViewModel;
                if (newGroupDirectoryViewModel != null)
                {
                    // Each reload method is matched against the status's description text, so
                    // SelectedStatus must hold exactly one of those three strings. Any other value
                    // reloads nothing.
                    if (newGroupDirectoryViewModel.SelectedStatus == EnumExtension.GetDescription(OfficerStatus.Active))
                    {
                        await newGroupDirectoryViewModel.SetActiveAgents();
                    }
                    else if (newGroupDirectoryViewModel.SelectedStatus == EnumExtension.GetDescription(OfficerStatus.Deactivated))
                    {
                        await newGroupDirectoryViewModel.SetDeactivatedAgents();
                    }
                    else if (newGroupDirectoryViewModel.SelectedStatus == EnumExtension.GetDescription(OfficerStatus.All))
                    {
                        await newGroupDirectoryViewModel.SetAllAgents();
                    }

                    // Choices are written to the app properties and saved only when IsInitialized
                    // is false.
                    if (!newGroupDirectoryViewModel.IsInitialized)
                    {
                        Application.Current.Properties["Directory_SelectedAgency"] = newGroupDirectoryViewModel.SelectedAgency.Id;
                        Application.Current.Properties["Directory_SelectedStatus"] = newGroupDirectoryViewModel.SelectedStatus;

                        await Application.Current.SavePropertiesAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Switching the status filter reloads the agent list, yet a selection spread across
        /// statuses has to survive. The stored "Directory_SelectedStatus" still holds the previous
        /// status here, because this handler updates it only at its end. The current
        /// SelectedMembers is first filed into that previous status's bucket
        /// (SelectedActiveMembers, SelectedDeActiveMembers or SelectedAllMembers). The list is then
        /// reloaded, and the selection is rebuilt from the buckets that cover the new status.
        /// </summary>
        private async void agentStatusComboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            if (this.BindingContext != null)
            {
                var newGroupDirectoryViewModel = this.BindingContext as NewGroupDirectoryViewModel;
                if (newGroupDirectoryViewModel != null)
                {
                    // New status is Active. e.Value is compared with the description strings, so
                    // any non-string value matches no branch.
                    if (e.Value as string == EnumExtension.GetDescription(OfficerStatus.Active))
                    {
                        // Coming from Deactivated, the current selection becomes the deactivated
                        // bucket, for use when switching back.
                        if(Application.Current.Properties.ContainsKey("Directory_SelectedStatus") && Application.Current.Properties["Directory_SelectedStatus"].ToString() == EnumExtension.GetDescription(OfficerStatus.Deactivated))
                        {
                            newGroupDirectoryViewModel.SelectedDeActiveMembers = new System.Collections.ObjectModel.ObservableCollection<object>(newGroupDirectoryViewModel.SelectedMembers);
                        }
                        else if (Application.Current.Properties.ContainsKey("Directory_SelectedStatus") && Application.Current.Properties["Directory_SelectedStatus"].ToString() == EnumExtension.GetDescription(OfficerStatus.All))
                        {
                            // Coming from All, the All bucket alone now holds the whole selection,
                            // so the per-status buckets are emptied first and rebuilt further
                            // down.
                            if(newGroupDirectoryViewModel.SelectedActiveMembers != null)
                                newGroupDirectoryViewModel.SelectedActiveMembers.Clear();
                            if (newGroupDirectoryViewModel.SelectedDeActiveMembers != null)
                                newGroupDirectoryViewModel.SelectedDeActiveMembers.Clear();

                            newGroupDirectoryViewModel.SelectedAllMembers = new System.Collections.ObjectModel.ObservableCollection<object>(newGroupDirectoryViewModel.SelectedMembers);
                        }

                        // The reload replaces SelectedIncidentAgents, so the rebuild below must
                        // run after it.
                        await newGroupDirectoryViewModel.SetActiveAgents();

                        // With no agents loaded, the selection is not rebuilt and SelectedMembers
                        // keeps its old value.
                        if (newGroupDirectoryViewModel.SelectedIncidentAgents != null && newGroupDirectoryViewModel.SelectedIncidentAgents.Any())
                        {
                            // Stays empty when both buckets are empty, and then no loaded agent
                            // matches, so the selection becomes empty.
                            IEnumerable<object> combinedMembers = new System.Collections.ObjectModel.ObservableCollection<object>();
                     
                            var _selectedActiveMembers = newGroupDirectoryViewModel.SelectedActiveMembers != null && newGroupDirectoryViewModel.SelectedActiveMembers.Any() ? newGroupDirectoryViewModel.SelectedActiveMembers : null;
                            var _selectedAllMembers = newGroupDirectoryViewModel.SelectedAllMembers != null && newGroupDirectoryViewModel.SelectedAllMembers.Any() ? newGroupDirectoryViewModel.SelectedAllMembers : null;

                            if (_selectedActiveMembers != null && _selectedAllMembers != null)
                            {
                                // Both buckets apply: agents selected under All and under Active
                                // are merged before matching.
                                combinedMembers = _selectedAllMembers.Union(_selectedActiveMembers).Distinct();
                            }
                            else if(_selectedActiveMembers == null && _selectedAllMembers != null)
                            {
                                combinedMembers = _selectedAllMembers;
                            }
                            else if (_selectedActiveMembers != null && _selectedAllMembers == null)
                            {
                                combinedMembers = _selectedActiveMembers;
                            }

                            // Agents are matched by Id, not by reference, so the freshly loaded
                            // Agent objects replace the stored ones. Example: with the bucket
                            // holding Ids 3 and 7 and only agent 3 loaded, the selection becomes
                            // agent 3 alone.
                            var agents = newGroupDirectoryViewModel.SelectedIncidentAgents
                                    .Where(s => combinedMembers.Cast<Agent>().Any(x => x.Id == s.Id));

                            // The selection and the Active bucket each get their own copy of the
                            // matched agents.
                            newGroupDirectoryViewModel.SelectedMembers = new System.Collections.ObjectModel.ObservableCollection<object>(agents);
                            newGroupDirectoryViewModel.SelectedActiveMembers = new System.Collections.ObjectModel.ObservableCollection<object>(agents);
                        }

                        // Coming from All, the deactivated bucket becomes the All snapshot minus
                        // what is now selected as active. For example, All {1, 2, 5} with active
                        // {1, 5} leaves {2}.
                        if (Application.Current.Properties.ContainsKey("Directory_SelectedStatus") && Application.Current.Properties["Directory_SelectedStatus"].ToString() == EnumExtension.GetDescription(OfficerStatus.All))
                        {
                            newGroupDirectoryViewModel.SelectedDeActiveMembers = new System.Collections.ObjectModel.ObservableCollection<object>(
                                newGroupDirectoryViewModel.SelectedAllMembers
                                    .Cast<Agent>().Where(s => !newGroupDirectoryViewModel.SelectedActiveMembers
                                    .Cast<Agent>().Any(x => x.Id == s.Id)));
                        }
                    }
                    else if (e.Value as string == EnumExtension.GetDescription(OfficerStatus.Deactivated))
                    {
                        // New status is Deactivated; this branch mirrors the Active branch with
                        // the two per-status buckets swapped. Coming from Active, the current
                        // selection becomes the active bucket.
                        if (Application.Current.Properties.ContainsKey("Directory_SelectedStatus") && Application.Current.Properties["Directory_SelectedStatus"].ToString() == EnumExtension.GetDescription(OfficerStatus.Active))
                        {
                            newGroupDirectoryViewModel.SelectedActiveMembers = new System.Collections.ObjectModel.ObservableCollection<object>(newGroupDirectoryViewModel.SelectedMembers);
                        }
                        else if (Application.Current.Properties.ContainsKey("Directory_SelectedStatus") && Application.Current.Properties["Directory_SelectedStatus"].ToString() == EnumExtension.GetDescription(OfficerStatus.All))
                        {
                            // Coming from All, both per-status buckets are emptied and the All
                            // bucket takes the whole current selection.
                            if (newGroupDirectoryViewModel.SelectedActiveMembers != null)
                                newGroupDirectoryViewModel.SelectedActiveMembers.Clear();
                            if (newGroupDirectoryViewModel.SelectedDeActiveMembers != null)
                                newGroupDirectoryViewModel.SelectedDeActiveMembers.Clear();

                            newGroupDirectoryViewModel.SelectedAllMembers = new System.Collections.ObjectModel.ObservableCollection<object>(newGroupDirectoryViewModel.SelectedMembers);
                        }

                        // The reload must come before the matching below, which reads the new
                        // SelectedIncidentAgents.
                        await newGroupDirectoryViewModel.SetDeactivatedAgents();

                        if (newGroupDirectoryViewModel.SelectedIncidentAgents != null && newGroupDirectoryViewModel.SelectedIncidentAgents.Any())
                        {
                            // The deactivated and All buckets are merged; if both are empty,
                            // nothing matches and the selection is cleared.
                            IEnumerable<object> combinedMembers = new System.Collections.ObjectModel.ObservableCollection<object>();
                            var _selectedDeActiveMembers = newGroupDirectoryViewModel.SelectedDeActiveMembers != null && newGroupDirectoryViewModel.SelectedDeActiveMembers.Any() ? newGroupDirectoryViewModel.SelectedDeActiveMembers : null;
                            var _selectedAllMembers = newGroupDirectoryViewModel.SelectedAllMembers != null && newGroupDirectoryViewModel.SelectedAllMembers.Any() ? newGroupDirectoryViewModel.SelectedAllMembers : null;

                            if (_selectedDeActiveMembers != null && _selectedAllMembers != null)
                            {
                                combinedMembers = _selectedAllMembers.Union(_selectedDeActiveMembers).Distinct();
                            }
                            else if (_selectedDeActiveMembers == null && _selectedAllMembers != null)
                            {
                                combinedMembers = _selectedAllMembers;
                            }
                            else if (_selectedDeActiveMembers != null && _selectedAllMembers == null)
                            {
                                combinedMembers = _selectedDeActiveMembers;
                            }

                            // Id-based matching against the freshly loaded deactivated agents; the
                            // result becomes both the selection and the deactivated bucket.
                            var agents = newGroupDirectoryViewModel.SelectedIncidentAgents
                                          .Where(s => combinedMembers.Cast<Agent>().Any(x => x.Id == s.Id));

                            newGroupDirectoryViewModel.SelectedMembers = new System.Collections.ObjectModel.ObservableCollection<object>(agents);
                            newGroupDirectoryViewModel.SelectedDeActiveMembers = new System.Collections.ObjectModel.ObservableCollection<object>(agents);
                        }

                        // Coming from All, the active bucket is what the All snapshot held that is
                        // not now selected as deactivated.
                        if (Application.Current.Properties.ContainsKey("Directory_SelectedStatus") && Application.Current.Properties["Directory_SelectedStatus"].ToString() == EnumExtension.GetDescription(OfficerStatus.All))
                        {
                            newGroupDirectoryViewModel.SelectedActiveMembers = new System.Collections.ObjectModel.ObservableCollection<object>(
                                newGroupDirectoryViewModel.SelectedAllMembers
                                    .Cast<Agent>().Where(s => !newGroupDirectoryViewModel.SelectedDeActiveMembers
                                    .Cast<Agent>().Any(x => x.Id == s.Id)));
                        }
                    }
                    else if (e.Value as string == EnumExtension.GetDescription(OfficerStatus.All))
                    {
                        // New status is All. The current selection is filed into the bucket of the
                        // previous status; coming from All itself, nothing is filed.
                        if (Application.Current.Properties.ContainsKey("Directory_SelectedStatus") && Application.Current.Properties["Directory_SelectedStatus"].ToString() == EnumExtension.GetDescription(OfficerStatus.Active))
                        {
                            newGroupDirectoryViewModel.SelectedActiveMembers = new System.Collections.ObjectModel.ObservableCollection<object>(newGroupDirectoryViewModel.SelectedMembers);
                        }
                        else if (Application.Current.Properties.ContainsKey("Directory_SelectedStatus") && Application.Current.Properties["Directory_SelectedStatus"].ToString() == EnumExtension.GetDescription(OfficerStatus.Deactivated))
                        {
                            newGroupDirectoryViewModel.SelectedDeActiveMembers = new System.Collections.ObjectModel.ObservableCollection<object>(newGroupDirectoryViewModel.SelectedMembers);
                        }

                        // Loads every agent, so both per-status buckets can be matched against one
                        // list.
                        await newGroupDirectoryViewModel.SetAllAgents();

                        if (newGroupDirectoryViewModel.SelectedIncidentAgents != null && newGroupDirectoryViewModel.SelectedIncidentAgents.Any())
                        {
                            // Each stays empty when its bucket is empty, so the union below holds
                            // only the other status's matches.
                            IEnumerable<Agent> newSelectedActiveAgent = new System.Collections.ObjectModel.ObservableCollection<Agent>();
                            IEnumerable<Agent> newSelectedDeActiveAgent = new System.Collections.ObjectModel.ObservableCollection<Agent>();

                            // Each filter is a deferred query over the bucket property, and it is
                            // evaluated again each time a collection below is built from
                            // combinedMember.
                            if (newGroupDirectoryViewModel.SelectedActiveMembers != null && newGroupDirectoryViewModel.SelectedActiveMembers.Any())
                                newSelectedActiveAgent = newGroupDirectoryViewModel.SelectedIncidentAgents
                                  .Where(s => newGroupDirectoryViewModel.SelectedActiveMembers.Cast<Agent>().Any(x => x.Id == s.Id));

                            if (newGroupDirectoryViewModel.SelectedDeActiveMembers != null && newGroupDirectoryViewModel.SelectedDeActiveMembers.Any())
                                newSelectedDeActiveAgent = newGroupDirectoryViewModel.SelectedIncidentAgents
                                  .Where(s => newGroupDirectoryViewModel.SelectedDeActiveMembers.Cast<Agent>().Any(x => x.Id == s.Id));

                            // Example: active bucket Ids {1, 4} and deactivated bucket Ids {9},
                            // with all three loaded, give a selection of agents 1, 4 and 9.
                            var combinedMember = newSelectedActiveAgent.Union(newSelectedDeActiveAgent);

                            // The combined selection is also stored as the All bucket, which the
                            // next switch away from All reads.
                            newGroupDirectoryViewModel.SelectedMembers = new System.Collections.ObjectModel.ObservableCollection<object>(combinedMember);
                            newGroupDirectoryViewModel.SelectedAllMembers = new System.Collections.ObjectModel.ObservableCollection<object>(combinedMember);
                        }
                    }

                    // Same persistence as the agency handler. The view model's SelectedStatus
                    // saved here is the value the next status change reads as the previous status.
                    if (!newGroupDirectoryViewModel.IsInitialized)
                    {
                        Application.Current.Properties["Directory_SelectedAgency"] = newGroupDirectoryViewModel.SelectedAgency.Id;
                        Application.Current.Properties["Directory_SelectedStatus"] = newGroupDirectoryViewModel.SelectedStatus;

                        await Application.Current.SavePropertiesAsync();
                    }
                }
            }
        }
    }
}
