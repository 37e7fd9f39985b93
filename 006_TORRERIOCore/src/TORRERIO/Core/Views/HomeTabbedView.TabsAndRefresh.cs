/*
 * Handles incoming push messages for this home page and builds each tab's content the first time
 * that tab is selected. The brief, leads, map and communications containers start with a
 * BusyIndicatorView placeholder, and the tab-selection handler replaces it with the real view.
 * RefreshBrief, RefreshLead and CloseIncident act only when the message's incident or agent
 * matches the app's current one. They skip UWP and run their UI work on the main thread. Lead
 * refreshes depend on the leads tab having been opened, because they look for the TeamTabbedView
 * that replaces the placeholder. When the page disappears, it unsubscribes from its messages
 * unless a lead detail page is still on the navigation stack.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TORRERIO.Core.Services;
using TORRERIO.Core.Converters;
using TORRERIO.Core.ViewModels;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages;
using CaptinMessageArgs = ZaltaTo.Captin.Messages.CaptinMessageArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarviTec;
using ZaltaTo.TORRERIO;
using Microsoft.AppCenter.Crashes;
using TORRERIO.Core.Models.Enums;
using TORRERIO.Core.Views.Maps;
using Syncfusion.XForms.TabView;
using Syncfusion.XForms.PopupLayout;

namespace TORRERIO.Core.Views
{
    public partial class HomeTabbedView : ContentPage
    {
        /// <summary>
        /// Reloads the brief list when the message carries the id of the current incident. Messages
        /// for any other incident are ignored.
        /// </summary>
        async void RefreshBrief(string args)
        {
            try
            {
                // The match is made on text, so args must have the same format as Guid.ToString(),
                // which is lowercase with hyphens.
                if ((Device.RuntimePlatform != Device.UWP) && ZaltaTo.TORRERIO.App.IncidentId.ToString() == args.ToString())
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Nothing happens unless the brief container's first child is a BriefView
                        // bound to a BriefViewModel.
                        if ((briefView.Children[0] as GarviTec.Views.BriefView)?.BindingContext is GarviTec.ViewModels.BriefViewModel briefViewModel)
                        {
                            // The alert appears only when the TORRERIO tab is selected, this page
                            // is on top of the stack and the "IsAgentActive" app property is true.
                            // The reload below runs in every case.
                            if (tabView.SelectedIndex == (int)ViewNames.TORRERIO && Navigation.NavigationStack.LastOrDefault() is HomeTabbedView && (bool)Application.Current.Properties["IsAgentActive"])
                            {
                                await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", ZaltaTo.TORRERIO.App.BriefMessgae, "Ok");
                            }
                            // DigitalArtifacts is replaced by assigning a new empty collection,
                            // while BriefUpdates is cleared in place. Both are empty before
                            // GetBriefs(true) refills them.
                            if (briefViewModel.DigitalArtifacts.Any())
                            {
                                briefViewModel.DigitalArtifacts = new ObservableCollection<global::Models.Brief.DigitalArtifact>();
                            }
                            if (briefViewModel.BriefUpdates.Any())
                            {
                                briefViewModel.BriefUpdates.Clear();
                            }
                            briefViewModel.GetBriefs(true);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Reloads the lead list when the message is addressed to the current agent, whose AgentId
        /// is compared as text. How it reacts depends on where the user is: looking at the leads
        /// tab, on a lead detail page, or elsewhere.
        /// </summary>
        void RefreshLead(CaptinMessageArgs.InvestigativeLeadArgs args)
        {
            if ((Device.RuntimePlatform != Device.UWP) && args != null)
            {
                if (ZaltaTo.TORRERIO.App.AgentId.ToString() == args.AgentId.ToString())
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // These guards return until the leads tab has been opened once and its
                        // first inner tab holds a LeadView. Before that the leads container still
                        // holds only the busy placeholder.
                        if (!(leadsView.Children[0] is TeamTabbedView))
                            return;
                        if (!(((leadsView.Children[0] as TeamTabbedView)?.Content as SfTabView).Items[0].Content is GarviTec.Views.LeadView))
                            return;
                        if ((((leadsView.Children[0] as TeamTabbedView).Content as SfTabView).Items[0].Content as GarviTec.Views.LeadView).BindingContext is LeadViewModel leadViewModel)
                        {
                            if (tabView.SelectedIndex == (int)ViewNames.LEADS && Navigation.NavigationStack.LastOrDefault() is HomeTabbedView)
                            {
                                // With the leads tab in front and no lead detail page on the
                                // stack, the alert is shown only if the agent is active and the
                                // list already has leads, and then the list reloads.
                                if (!Application.Current.MainPage.Navigation.NavigationStack.Any(s => s is LeadDetailTabbedPage))
                                {
                                    if ((bool)Application.Current.Properties["IsAgentActive"]
                                        && leadViewModel != null && leadViewModel.Leads.Any())
                                    {
                                        await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", ZaltaTo.TORRERIO.App.LeadMessgae, "Ok");
                                    }
                                    await RefreshLeadView(leadViewModel, (leadsView.Children[0] as TeamTabbedView));
                                }
                                else if (!(Application.Current.MainPage.Navigation.NavigationStack.FirstOrDefault(s => s is LeadDetailTabbedPage) is LeadDetailTabbedPage leadDetailPage))
                                    return;
                                else if (!(leadDetailPage.BindingContext is LeadDetailViewModel leadDetailViewModel))
                                    return;
                                else
                                {
                                    // If the open detail page shows the lead named in the message,
                                    // the user is alerted and popped back to the root page. For
                                    // example, a stack of three pages is popped twice. The list is
                                    // then reloaded.
                                    if ((leadDetailViewModel.InvestigativeLead != null) && leadDetailViewModel.InvestigativeLead.Id.Equals(args.LeadId))
                                    {
                                        if ((bool)Application.Current.Properties["IsAgentActive"])
                                        {
                                            await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", ZaltaTo.TORRERIO.App.LeadMessgae, "Ok");
                                        }
                                        while (Application.Current.MainPage.Navigation.NavigationStack.Count != 1)
                                        {
                                            await Application.Current.MainPage.Navigation.PopAsync();
                                        }
                                        await RefreshLeadView(leadViewModel, (leadsView.Children[0] as TeamTabbedView));
                                    }
                                    // A detail page for a different lead stays open, and only
                                    // App.IsRefresh is set to true. The two checks exclude each
                                    // other because they test equal and unequal ids.
                                    if (leadDetailViewModel.InvestigativeLead != null && !leadDetailViewModel.InvestigativeLead.Id.Equals(args.LeadId))
                                    {
                                        ZaltaTo.TORRERIO.App.IsRefresh = true;
                                    }
                                }
                            }
                            else if (Application.Current.MainPage.Navigation.NavigationStack.Any(s => s is LeadDetailTabbedPage))
                            {
                                // Same handling as above for the case where the leads tab is not
                                // in front or this page is not on top, but a lead detail page is
                                // on the stack.
                                if (Application.Current.MainPage.Navigation.NavigationStack.FirstOrDefault(s => s is LeadDetailTabbedPage) is LeadDetailTabbedPage leadDetailPage)
                                {
                                    if (leadDetailPage.BindingContext is LeadDetailViewModel leadDetailViewModel1)
                                    {
                                        if ((leadDetailViewModel1.InvestigativeLead != null) && leadDetailViewModel1.InvestigativeLead.Id.Equals(args.LeadId))
                                        {
                                            if ((bool)Application.Current.Properties["IsAgentActive"])
                                            {
                                                await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", ZaltaTo.TORRERIO.App.LeadMessgae, "Ok");
                                            }
                                            while (Application.Current.MainPage.Navigation.NavigationStack.Count != 1)
                                            {
                                                await Application.Current.MainPage.Navigation.PopAsync();
                                            }
                                            await RefreshLeadView(leadViewModel, (leadsView.Children[0] as TeamTabbedView));
                                        }
                                        if ((leadDetailViewModel1.InvestigativeLead != null) && !leadDetailViewModel1.InvestigativeLead.Id.Equals(args.LeadId))
                                        {
                                            ZaltaTo.TORRERIO.App.IsRefresh = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no detail page open and the leads tab not in front, the
                                // list reloads quietly without an alert.
                                await RefreshLeadView(leadViewModel, (leadsView.Children[0] as TeamTabbedView));
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Handles the closing of the current incident. Passing isIncidentClosed as false
        /// suppresses the alert but keeps every refresh.
        /// </summary>
        void CloseIncident(string args, bool isIncidentClosed = true)
        {
            if ((Device.RuntimePlatform != Device.UWP) && args != null)
            {
                if (args == ZaltaTo.TORRERIO.App.IncidentId.ToString())
                {
                    // IncidentId is reset to Guid.Empty before anything else, so a repeated
                    // message with the same id no longer matches and is ignored.
                    ZaltaTo.TORRERIO.App.IncidentId = default(Guid);
                    // When a notes or lead detail page is open, the refresh ends by replacing the
                    // whole navigation stack. Otherwise the views are refreshed in place.
                    if (Application.Current.MainPage.Navigation.NavigationStack.Any(s => s is NotesAndDocsPage) || Application.Current.MainPage.Navigation.NavigationStack.Any(s => s is LeadDetailTabbedPage))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if ((bool)Application.Current.Properties["IsAgentActive"] && isIncidentClosed)
                            {
                                await GarviTec.ViewModels.BaseViewModel.ShowPopup("Alert", ZaltaTo.TORRERIO.App.ClosedIncidentMessage, "Ok");
                            }
                            if ((briefView.Children[0] as GarviTec.Views.BriefView)?.BindingContext is GarviTec.ViewModels.BriefViewModel briefViewModel)
                            {
                                briefViewModel.GetBriefs(true);
                            }
                            // If the leads tab was never opened, this returns after the brief
                            // refresh. That also skips the team refresh and the MainPage
                            // replacement below.
                            if (!(leadsView.Children[0] is TeamTabbedView))
                                return;
                            if ((((leadsView.Children[0] as TeamTabbedView).Content as SfTabView).Items[0].Content as GarviTec.Views.LeadView)?.BindingContext is LeadViewModel leadViewModel)
                            {
                                await RefreshLeadView(leadViewModel, (leadsView.Children[0] as TeamTabbedView));
                            }
                            // The second inner tab is expected to be the TeamView, and its officer
                            // list is reloaded.
                            if (((leadsView.Children[0] as TeamTabbedView).Content as SfTabView).Items[1].Content is TeamView teamView)
                            {
                                if (teamView.BindingContext is TeamViewModel teamViewModel)
                                {
                                    await teamViewModel.GetInvestigativeTeamOfficers();
                                }
                            }
                            // A new NavigationPage rooted at MainView becomes the main page. This
                            // discards every page on the old stack, including the open notes or
                            // lead detail page.
                            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new MainView())
                            {
                                BarTextColor = Color.White,
                            };
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if ((briefView.Children[0] as GarviTec.Views.BriefView)?.BindingContext is GarviTec.ViewModels.BriefViewModel briefViewModel)
                            {
                                briefViewModel.GetBriefs(true);
                            }
                            if (!(leadsView.Children[0] is TeamTabbedView))
                                return;
                            if ((((leadsView.Children[0] as TeamTabbedView).Content as SfTabView).Items[0].Content as GarviTec.Views.LeadView)?.BindingContext is LeadViewModel leadViewModel)
                            {
                                await RefreshLeadView(leadViewModel, (leadsView.Children[0] as TeamTabbedView));
                            }
                            if (((((leadsView.Children[0] as TeamTabbedView)?.Content as SfTabView).Items[1].Content) is TeamView teamView))
                            {
                                if (teamView.BindingContext is TeamViewModel teamViewModel)
                                {
                                    await teamViewModel.GetInvestigativeTeamOfficers();
                                }
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Hides the lead tabs, shows a busy indicator and reloads the first page of leads, using
        /// LoadItemCount as the count. The indicator is appended as the second child of leadsView,
        /// which relies on the TeamTabbedView being the only child at index 0. If the load throws,
        /// the steps after it do not run, so the view stays hidden and the indicator stays in
        /// place.
        /// </summary>
        async Task RefreshLeadView(LeadViewModel leadViewModel, TeamTabbedView teamTabbedView)
        {
            teamTabbedView.IsVisible = false;

            GarviTec.Views.BusyIndicatorView busyIndicatorView = new GarviTec.Views.BusyIndicatorView();
            busyIndicatorView.IsVisible = true;
            leadsView.Children.Add(busyIndicatorView);

            await leadViewModel.GetInvestigativeLead(false, 0, GarviTec.TorrerioData.LoadItemCount);
            if (leadsView.Children.Count > 1)
                leadsView.Children.RemoveAt(1);

            teamTabbedView.IsVisible = true;
        }

        /// <summary>
        /// Keeps the popup 45 units shorter than the page. For example, a height of 800 gives a
        /// popup height of 755.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            popupView.HeightRequest = height - 45;
        }

        /// <summary>
        /// Updates the title for the selected tab. Each tab container that still holds only its
        /// BusyIndicatorView gets its real view, so each view is built once. Any exception is
        /// reported to App Center instead of being rethrown.
        /// </summary>
        private async void tabView_SelectionChanged(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            try
            {
                if (e.Index == (int)ViewNames.TORRERIO)
                {
                    Title.Text = ViewNames.TORRERIO.ToString();
                }
                // The map view model is hidden on every tab change and shown again only when MAPS
                // is selected.
                if (officerMapVM != null)
                {
                    officerMapVM.IsVisible = false;
                }
                if (e.Index == (int)ViewNames.LEADS)
                {

                    // The lead and team data are loaded while the placeholder is still showing,
                    // and only then is the finished TeamTabbedView swapped in.
                    if (leadsView != null && leadsView.Children != null && leadsView.Children.Count == 1
                        && leadsView.Children[0] is GarviTec.Views.BusyIndicatorView)
                    {
                        var teamTabbedView = new TeamTabbedView();

                        if (teamTabbedView != null)
                        {
                            if (teamTabbedView.Content is SfTabView sfTabView)
                            {
                                if ((sfTabView.Items[0]?.Content as GarviTec.Views.LeadView)?.BindingContext is LeadViewModel leadViewModel)
                                {
                                    // With no current incident (Guid.Empty), the active incident
                                    // is fetched before the leads are requested.
                                    if (ZaltaTo.TORRERIO.App.IncidentId == default(Guid))
                                    {
                                        await GarviTec.ViewModels.BaseViewModel.GetActiveIncident();
                                    }
                                    await leadViewModel.GetInvestigativeLead(false, 0, 0);
                                }
                                if ((sfTabView.Items[1]?.Content as TeamView)?.BindingContext is TeamViewModel teamViewModel)
                                {
                                    await teamViewModel.GetInvestigativeTeamOfficers();
                                }
                            }
                        }
                        // Clearing first leaves TeamTabbedView as the only child. RefreshLeadView
                        // depends on this when it adds and removes the indicator at index 1.
                        leadsView.Children.Clear();
                        leadsView.Children.Add(teamTabbedView);
                    }
                    Title.Text = ViewNames.LEADS.ToString();

                }
                if (e.Index == (int)ViewNames.MAPS)
                {
                    if (mapView.Children.Count == 1
                       && mapView.Children[0] is GarviTec.Views.BusyIndicatorView)
                    {
                        // The MapViewModel is kept in officerMapVM so later tab changes can toggle
                        // its visibility. GetLocations is posted to the main thread without being
                        // awaited, so the map is inserted before its locations arrive.
                        var googleMapView = new MapView();
                        if (googleMapView != null)
                        {
                            officerMapVM = googleMapView.BindingContext as MapViewModel;
                            if (officerMapVM != null)
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await officerMapVM.GetLocations();
                                });
                            }
                        }
                        mapView.Children.Clear();
                        mapView.Children.Add(googleMapView);
                    }
                    Title.Text = ViewNames.MAPS.ToString();
                    if (officerMapVM != null)
                    {
                        officerMapVM.IsVisible = true;
                    }
                }
                // After a 200 ms delay, the communications placeholder is swapped for a new
                // CommunicationView, but only on the first selection.
                if (e.Index == (int)ViewNames.COMMUNICATIONS)
                {
                    if (communicationView.Children.Count == 1
                       && communicationView.Children[0] is GarviTec.Views.BusyIndicatorView)
                    {
                        await Task.Delay(200);
                        communicationView.Children.Clear();
                        communicationView.Children.Add(new CommunicationView());
                    }
                    Title.Text = ViewNames.COMMUNICATIONS.ToString();
                }
                // This is reached only when no exception occurred, so a failed switch leaves the
                // previous index recorded.
                previousTabIndex = e.Index;
            }
            catch (Exception exe)
            {
                Crashes.TrackError(exe);
            }
        }

        /// <summary>
        /// If a LeadDetailTabbedPage is anywhere on the stack, the page keeps its subscriptions and
        /// sets isOpenLeadDetailPage, so lead and incident messages still reach it. Otherwise it
        /// unsubscribes from all eight messages.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Application.Current.MainPage.Navigation.NavigationStack.Count >= 0)
            {
                // The flag is reset on each call, so it reflects only the current stack.
                isOpenLeadDetailPage = false;
                if (Application.Current.MainPage.Navigation.NavigationStack.Any(s => s is LeadDetailTabbedPage))
                {
                    isOpenLeadDetailPage = true;
                    return;
                }
                // Each Unsubscribe must use the same sender and argument types as the matching
                // subscription, or that subscription stays active.
                MessagingCenter.Unsubscribe<MainViewMasterViewModel, string[]>(this, "IsActive");
                MessagingCenter.Unsubscribe<CaptinClientXamarinForms, string>(this, "RefreshBrief");
                MessagingCenter.Unsubscribe<CaptinClientXamarinForms, CaptinMessageArgs.InvestigativeLeadArgs>(this, "RefreshLeadByIncidentId");
                MessagingCenter.Unsubscribe<CaptinClientXamarinForms, string>(this, "CloseIncident");
                MessagingCenter.Unsubscribe<CaptinClientXamarinForms, string>(this, "AssignIncident");
                MessagingCenter.Unsubscribe<CaptinClientXamarinForms, CaptinMessageArgs.RemoveMemberFromChatGroupArgs>(this, "RemoveMemberFromGroup");
                MessagingCenter.Unsubscribe<CaptinClientXamarinForms, string>(this, "DeleteGroup");
                MessagingCenter.Unsubscribe<CaptinClientXamarinForms, object[]>(this, "RemoveFromIncident");
            }
        }

        /// <summary>
        /// A tap sends the "IsPresent" message with the value true, and this page as the sender.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "IsPresent", true);
        }
    }
}
