/*
 * Code-behind for a page that lets the user pick participants from an agent list: it creates an
 * AddGroupParticipantViewModel and turns search-box and combo-box events into calls on it. Typed
 * search text filters the view model's Members into SelectedIncidentAgents and toggles an
 * empty-result label. A change of agency or status reloads the agents through the view model's
 * Set…Agents methods. While the view model is not initialized, each such change also saves the
 * chosen agency id and status to application properties. The page removes itself from navigation
 * when a private chat or private message view model reports it has initialized. When the page
 * disappears while still on top of the stack, it unsubscribes the view model's message handlers.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using GarviTec.Helper;
using GarviTec.ViewModels.Communications;

using Syncfusion.XForms.ComboBox;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Directory;

namespace GarviTec.Views.Communications
{
    public partial class AddGroupParticipantPage : ContentPage
    {
        /// <summary>
        /// pageName defaults to null and is passed straight to the view model together with this
        /// page's Navigation.
        /// </summary>
        public AddGroupParticipantPage(string pageName = null)
        {
            InitializeComponent();

            this.BindingContext = new AddGroupParticipantViewModel(Navigation, pageName);

            // The bool payload is ignored; receiving the message alone removes this page from the
            // stack, so going back from the chat does not return here.
            MessagingCenter.Subscribe<PrivateChatViewModel, bool>(this, "PrivateChatInitialized", (sender, args) =>
            {
                Navigation.RemovePage(this);

                return;
            });

            // Same handling as above, triggered by the private-message view model instead.
            MessagingCenter.Subscribe<PrivateMessageViewModel, bool>(this, "PrivateMessageInitialized", (sender, args) =>
            {
                Navigation.RemovePage(this);

                return;
            });
        }

        private void BackButton_Tapped(object sender, EventArgs e)
        {
            // PopAsync is not awaited, so the handler returns before the pop animation completes.
            Navigation.PopAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (BindingContext is AddGroupParticipantViewModel viewModel && viewModel != null)
            {
                // LastOrDefault gives null on an empty stack, and the comparison below is then
                // false, so nothing is unsubscribed.
                var lastPageOnNavigation = Navigation.NavigationStack.LastOrDefault(); 

                // Each Unsubscribe is keyed on the view model as subscriber, so it removes only
                // handlers the view model registered under that sender type and message name.
                if (this == lastPageOnNavigation)
                {
                    MessagingCenter.Unsubscribe<RecentChatViewModel, string>(viewModel, "NewChatMember");

                    MessagingCenter.Unsubscribe<RecentMessageViewModel, string>(viewModel, "NewMessageMember");

                    MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.UserDetailsArgs>(viewModel, "UpdateUser");

                    MessagingCenter.Unsubscribe<ZaltaTo.Captin.Client.CaptinClientXamarinForms, ZaltaTo.Captin.Messages.CaptinMessageArgs.UserRefreshArgs>(viewModel, "DeleteUser");
                }
            }
        }

        private void searchDirectory_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (BindingContext != null)
            {
                if (BindingContext is AddGroupParticipantViewModel viewModel && viewModel != null)
                {
                    if (!string.IsNullOrWhiteSpace(e.NewTextValue))
                    {
                        // Matching is a case-insensitive substring test by lowering both sides,
                        // e.g. "jo" matches "John" and "Major". A null Members list yields no
                        // matches.
                        var filteredList = viewModel.Members == null
                            ? new List<Agent>()
                            : viewModel.Members.Where(a => a.Name.ToLower().Contains(e.NewTextValue.ToLower())).ToList();

                        // With no match the empty label appears, but SelectedIncidentAgents keeps
                        // its previous contents.
                        if (filteredList.Count > 0)
                        {
                            emptyMessageLabel.IsVisible = false;
                            viewModel.SelectedIncidentAgents = new ObservableCollection<Agent>(filteredList);
                        }
                        else
                        {
                            emptyMessageLabel.IsVisible = true;
                        }
                    }
                    else
                    {
                        // Blank or whitespace-only text restores the full member list as a new
                        // collection, which replaces the bound list rather than changing it in
                        // place.
                        emptyMessageLabel.IsVisible = false;
                        viewModel.SelectedIncidentAgents = viewModel.Members == null
                            ? new ObservableCollection<Agent>()
                            : new ObservableCollection<Agent>(viewModel.Members);
                    }
                }
            }
        }

        private async void agencyComboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            if (BindingContext != null)
            {
                if (BindingContext is AddGroupParticipantViewModel viewModel && viewModel != null)
                {
                    // The status is compared by description text; a value that matches none of the
                    // three leaves the agent list unchanged.
                    if (viewModel.SelectedStatus == OfficerStatus.Active.GetDescription())
                    {
                        await viewModel.SetActiveAgents();
                    }
                    else if (viewModel.SelectedStatus == OfficerStatus.Deactivated.GetDescription())
                    {
                        await viewModel.SetDeactivatedAgents();
                    }
                    else if (viewModel.SelectedStatus == OfficerStatus.All.GetDescription())
                    {
                        await viewModel.SetAllAgents();
                    }

                    // Both keys are written and then flushed to storage with SavePropertiesAsync;
                    // this happens only while IsInitialized is false.
                    if (!viewModel.IsInitialized)
                    {
                        Application.Current.Properties["Directory_SelectedAgency"] = viewModel.SelectedAgency.Id;
                        Application.Current.Properties["Directory_SelectedStatus"] = viewModel.SelectedStatus;

                        await Application.Current.SavePropertiesAsync();
                    }
                }
            }
        }

        private async void agentStatusComboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            if (BindingContext != null)
            {
                if (BindingContext is AddGroupParticipantViewModel viewModel && viewModel != null)
                {
                    // This handler branches on the newly selected value from the event args, while
                    // the status saved below is read from viewModel.SelectedStatus.
                    if ((e.Value as string) == OfficerStatus.Active.GetDescription())
                    {
                        await viewModel.SetActiveAgents();
                    }
                    else if ((e.Value as string) == OfficerStatus.Deactivated.GetDescription())
                    {
                        await viewModel.SetDeactivatedAgents();
                    }
                    else if ((e.Value as string) == OfficerStatus.All.GetDescription())
                    {
                        await viewModel.SetAllAgents();
                    }

                    if (!viewModel.IsInitialized)
                    {
                        Application.Current.Properties["Directory_SelectedAgency"] = viewModel.SelectedAgency.Id;
                        Application.Current.Properties["Directory_SelectedStatus"] = viewModel.SelectedStatus;

                        await Application.Current.SavePropertiesAsync();
                    }
                }
            }
        }
    }
}
