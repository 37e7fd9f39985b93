/*
 * Home page that shows briefing, leads, map and communication tabs according to the signed-in
 * user's permissions, and reacts to push notifications and client messages. The constructor sets
 * which tabs can be seen and puts a busy indicator in each content container. InitiatePage later
 * replaces those indicators with the real views: only the BriefView when the brief tab is visible,
 * otherwise the leads, map and communication views. OnAppearing handles pending notifications in
 * App.notificationItems, runs InitiatePage, and re-registers the MessagingCenter handlers. Those
 * handlers refresh the brief and leads, close incidents and activate or deactivate the agent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GarviTec.DependencyInjection;
using GarviTec.ViewModels;
using GarviTec.Views;
using TORRERIO.Core.Models.Enums;
using TORRERIO.Core.ViewModels;
using TORRERIO.Core.Views.Maps;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Models.Resources;
using ZaltaTo.TORRERIO;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	[Preserve(AllMembers = true)]
	public partial class HomeTabbedView : ContentPage
	{
		private HomeTabbedViewModel homeTabbedViewModel;
		private MapViewModel officerMapVM;
		private int previousTabIndex;
		/// <summary>
		/// Set once a BriefView has been added to briefView, so InitiatePage adds it only on the
		/// first appearance.
		/// </summary>
		private bool isBriefViewAdded;
		/// <summary>
		/// When true, OnAppearing skips removing and re-adding its MessagingCenter handlers; it is
		/// set back to false at the end of every OnAppearing.
		/// </summary>
		private bool isOpenLeadDetailPage;
		public HomeTabbedView()
		{
			InitializeComponent();

			// Each container starts with a busy indicator as its only child; InitiatePage checks
			// for exactly that state to decide whether the real view still has to be created.
			var busyIndicator = new BusyIndicatorView { IsVisible = true };
			leadsView.Children.Add(busyIndicator);

			var busyIndicatorMap = new BusyIndicatorView { IsVisible = true };
			mapView.Children.Add(busyIndicatorMap);

			var busyIndicatorChat = new BusyIndicatorView { IsVisible = true };
			communicationView.Children.Add(busyIndicatorChat);

			 homeTabbedViewModel = new HomeTabbedViewModel();

			brieftab.IsVisible = homeTabbedViewModel.Permissions.CanViewDigitalBriefing;
			leadtab.IsVisible = homeTabbedViewModel.Permissions.CheckLeadsPermissionsInMobile();
			maptab.IsVisible = homeTabbedViewModel.Permissions.CheckMapPermissionsInMobile();
			commentICButton.IsVisible = homeTabbedViewModel.Permissions.CanMessageIC;
			communicationtab.IsVisible = homeTabbedViewModel.Permissions.CheckCommunicationsPermissionsInMobile();
			
			BindingContext = homeTabbedViewModel;

			// The title follows the first visible tab; if the brief tab is visible, the title set
			// in XAML stays. Example: brief hidden and leads visible gives LEADS; brief and leads
			// hidden with map visible gives MAPS.
			if(!brieftab.IsVisible && leadtab.IsVisible)
			{
				Title.Text = ViewNames.LEADS.ToString();
			}

			if(!leadtab.IsVisible && !brieftab.IsVisible && maptab.IsVisible)
			{
				Title.Text = ViewNames.MAPS.ToString();
			}

			if(!brieftab.IsVisible && !leadtab.IsVisible && !maptab.IsVisible)
			{
				Title.Text = ViewNames.COMMUNICATIONS.ToString();
			}

			// With no tab and no IC button visible, the tab view is replaced by the empty label,
			// and this title overrides the COMMUNICATIONS title set just above.
			if(!brieftab.IsVisible && !leadtab.IsVisible && !maptab.IsVisible && !commentICButton.IsVisible && !communicationtab.IsVisible)
			{
				tabView.IsVisible = false;
				emptyLabel.IsVisible = true;
				Title.Text = ViewNames.TORRERIO.ToString();
			}

			if(!commentICButton.IsVisible)
			{
				tabView.OverflowMode = OverflowMode.Scroll;
			}
			// Deferred start-up runs on the main thread after a one-second delay. The pattern
			// variable shadows the field of the same name.
			Device.BeginInvokeOnMainThread(async () =>
			{
				if(BindingContext is HomeTabbedViewModel homeTabbedViewModel)
				{
					await Task.Delay(1000);
					await BaseViewModel.CheckOfficerActiveStatus();

					// A missing "IsAgentActive" property counts as inactive, so on a first run the
					// IC button is disabled until the agent is activated.
					var isAgentActive = Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Application.Current.Properties["IsAgentActive"] : false;
					commentICButton.IsEnabled = isAgentActive;

					if (!isAgentActive)
					{
						homeTabbedViewModel.IsActive = false;
					}
					else 
					{
						MessagingCenter.Send(homeTabbedViewModel, "Activate", true);
					}

					// An empty Guid means no incident is known yet, so the active incident is
					// fetched before the notification count.
					if (App.IncidentId == default(Guid))
					{
						await BaseViewModel.GetActiveIncident();
					}
					await homeTabbedViewModel.GetNotificationCount();
				}
			});
		}

		async void IC_Clicked(object sender, EventArgs e)
		{
			// If the binding context is not a HomeTabbedViewModel, the permission check is skipped
			// and the popup opens anyway.
			if (BindingContext is HomeTabbedViewModel homeTabbedViewModel
					&& !homeTabbedViewModel.Permissions.CanMessageIC)
			{
				await DisplayAlert(AppResource.AlertText, AppResource.NoAccessSendMessageICMessage, AppResource.OkText);
			}
			else
			{
				// Opens the popup at x 0 and just above the bottom edge of the page, then tells
				// subscribers to start an IC comment.
				popupLayout.Show(0, this.Height - 5);
				MessagingCenter.Send(this, "CommentIC", true);
			}
		}

		protected async override void OnAppearing()
		{
			base.OnAppearing();

			//handle notification
			if (App.notificationItems.Any(s => s.Key == "Brief"))
			{
				var notificationItemIndex = Array.FindIndex(App.notificationItems.Keys.ToArray(), x => x == "Brief");
				MessagingCenter.Send<Object, int>(this, "ClearNotification", notificationItemIndex);
				App.notificationItems.Remove(App.notificationItems.ElementAt(notificationItemIndex).Key);
				
				RefreshBrief(App.IncidentId.ToString());
			}
			
			if (App.notificationItems.Any(s => s.Key == "Lead"))
			{
				// For a lead notification, the first entry of its value is parsed as the lead
				// Guid. The lead is refreshed before the notification is cleared.
				var lead = App.notificationItems.FirstOrDefault(s => s.Key == "Lead");

				RefreshLead(new InvestigativeLeadArgs { AgentId = App.AgentId, LeadId = new Guid(lead.Value[0]) });

				var notificationItemIndex = Array.FindIndex(App.notificationItems.Keys.ToArray(), x => x == "Lead");
				MessagingCenter.Send<Object, int>(this, "ClearNotification", notificationItemIndex);
				App.notificationItems.Remove(App.notificationItems.ElementAt(notificationItemIndex).Key);
			}
			
			if (App.notificationItems.Any(s => s.Key == "CloseIncident"))
			{
				var notificationItemIndex = Array.FindIndex(App.notificationItems.Keys.ToArray(), x => x == "CloseIncident");
				MessagingCenter.Send<Object, int>(this, "ClearNotification", notificationItemIndex);
				App.notificationItems.Remove(App.notificationItems.ElementAt(notificationItemIndex).Key);

				// Passing true here, as the CloseIncident message does; the removal handler below
				// passes false.
				CloseIncident(App.IncidentId.ToString(), true);
			}

			// InitiatePage is async void and is not awaited, so its loads may still be pending
			// when the code below runs.
			InitiatePage();

			if (App.IsRefresh)
			{
				App.IsRefresh = false;

				// The refresh flag is cleared before this check. If the leads container does not
				// yet hold a TeamTabbedView, the early return also skips the notification count
				// and the handler registration below.
				if (!(leadsView.Children[0] is TeamTabbedView teamTabbedView))
				{
					return;
				}

				if ((teamTabbedView.Content as SfTabView).Items[0].Content is LeadView leadView)
				{
					if (leadView.BindingContext is LeadViewModel leadViewModel)
					{
						await RefreshLeadView(leadViewModel, teamTabbedView);
					}
				}
			}

			if (BindingContext is HomeTabbedViewModel homeTabbedViewModel)
			{
				await homeTabbedViewModel.GetNotificationCount();
			}

			if (!isOpenLeadDetailPage)
			{
				// Each handler is removed before it is added, so repeated appearances do not
				// register duplicate callbacks for the same message.
				MessagingCenter.Unsubscribe<CaptinClientXamarinForms, string>(this, "RefreshBrief");
				MessagingCenter.Unsubscribe<CaptinClientXamarinForms, InvestigativeLeadArgs>(this, "RefreshLeadByIncidentId");
				MessagingCenter.Unsubscribe<CaptinClientXamarinForms, string>(this, "CloseIncident");
				MessagingCenter.Unsubscribe<CaptinClientXamarinForms, string>(this, "AssignIncident");
				MessagingCenter.Unsubscribe<MainViewMasterViewModel, string[]>(this, "IsActive");
				MessagingCenter.Unsubscribe<object, bool>(this, "CanShowFeatures");
				MessagingCenter.Unsubscribe<CaptinClientXamarinForms, object[]>(this, "RemoveFromIncident");

				MessagingCenter.Subscribe<CaptinClientXamarinForms, string>(this, "RefreshBrief", (sender, args) =>
				{
					RefreshBrief(args);
				});

				MessagingCenter.Subscribe<CaptinClientXamarinForms, InvestigativeLeadArgs>(this, "RefreshLeadByIncidentId", (sender, args) =>
				{
					RefreshLead(args);
				});

				MessagingCenter.Subscribe<CaptinClientXamarinForms, string>(this, "CloseIncident", (sender, args) =>
				{
					CloseIncident(args, true);
				});

				MessagingCenter.Subscribe<CaptinClientXamarinForms, string>(this, "AssignIncident", (sender, args) =>
				{
					// The message carries an agent id. It is acted on only when it names this
					// agent and no incident is held yet, and only while this page is on top of the
					// navigation stack.
					if (App.AgentId == new Guid(args))
					{
						if (App.IncidentId == default(Guid))
						{
							Device.BeginInvokeOnMainThread(async () =>
							{
								var currentPage = Navigation.NavigationStack.LastOrDefault();
								if (currentPage is HomeTabbedView)
								{
									if (BindingContext is HomeTabbedViewModel homeViewModel)
									{
										if(homeViewModel.IsActive) 
										{
											await BaseViewModel.ShowPopup(
                                            	"Alert",
                                            		AppResource.IncidentAssignedMessage,
                                            		"Ok");

											var cancellationToken = new CancellationTokenSource();

											var activateRequest = await (Bootstrap.container.GetService(
													typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).ActivateAgentAsync(App.AgentId, App.AuthToken, cancellationToken.Token);

											// If activation fails, the message is shown and the
											// return skips the brief and lead reload below.
											if (!activateRequest.Success)
											{
												await BaseViewModel.ShowPopup(
														"Alert",
														activateRequest.Message,
														"Ok");
												return;
											}
											if (activateRequest.Success)
											{
												// store IsAgentActive to local propertie to indicate Whether the controller is successfully activeted
												Application.Current.Properties["IsAgentActive"] = true;
												await Application.Current.SavePropertiesAsync();
											}
										}
										else if (!homeViewModel.IsActive)
										{
											await BaseViewModel.ShowPopup(
                                    				"Alert",
                                    				AppResource.IncidentAssignedAndActivateMessage,
                                    				"Ok");
										}
										
										Device.BeginInvokeOnMainThread(async () =>
										{
											// The brief is rebuilt from scratch: artifacts get a
											// new collection, updates are cleared, and the
											// incident is fetched again if it is still empty
											// before GetBriefs(true) reloads.
											if (briefView.Children[0] is BriefView briefPage
												&& briefPage.BindingContext is BriefViewModel briefViewModel)
											{
												if (briefViewModel.DigitalArtifacts.Any())
												{
													briefViewModel.DigitalArtifacts = new System.Collections.ObjectModel.ObservableCollection<global::Models.Brief.DigitalArtifact>();
												}

												if (briefViewModel.BriefUpdates.Any())
												{
													briefViewModel.BriefUpdates.Clear();
												}

												if (App.IncidentId == default(Guid))
												{
													await BaseViewModel.GetActiveIncident();
												}
												briefViewModel.GetBriefs(true);
											}

											if (leadsView.Children[0] is TeamTabbedView teamTabbedView)
											{
												if ((teamTabbedView.Content as SfTabView).Items[0].Content is LeadView leadView)
												{
													if (leadView.BindingContext is LeadViewModel leadViewModel)
													{
														await RefreshLeadView(leadViewModel, teamTabbedView);
													}
												}
											}
										});
									}
								}
							});
						}
					}
				});

				// args[0] must parse as "true" or "false"; any other value throws inside the try
				// and only resets IsBusy.
				MessagingCenter.Subscribe<MainViewMasterViewModel, string[]>(this, "IsActive", (sender, args) =>
				{
					try 
					{
						if (BindingContext is HomeTabbedViewModel homeViewModel)
						{
							// The activate and deactivate calls are queued on the main thread, so
							// IsBusy is set back to false before they run.
							homeViewModel.IsBusy = true;
							var cancellationToken = new CancellationTokenSource();
							var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
						
							// Activate controller
							if (bool.Parse(args[0]) && !homeViewModel.IsActive)
							{
								Device.BeginInvokeOnMainThread(async () =>
								{
									ActivateAgent(homeViewModel, captinClient, cancellationToken);
								});
							}
							// DeActivate controller
							if (!bool.Parse(args[0]))
							{
								homeViewModel.IsActive = false;
								Device.BeginInvokeOnMainThread (async () => {
									DeactivateAgent(homeViewModel, args, captinClient, cancellationToken);
								});
							}
							homeViewModel.IsBusy = false;
						}
					}
					catch (Exception)
					{
						if (BindingContext is HomeTabbedViewModel hviewmodel)
						{
							hviewmodel.IsBusy = false;
						}
					}
				});

				MessagingCenter.Subscribe<object, bool>(this, "CanShowFeatures", (sender, args) =>
				{
					// Other parts of the app can enable or disable the IC button directly through
					// this message.
					commentICButton.IsEnabled = args;
				});

				MessagingCenter.Subscribe<CaptinClientXamarinForms, object[]>(this, "RemoveFromIncident", (sender, args) =>
				{
					// Expects exactly [agentId, incidentId]; a null entry becomes an empty Guid,
					// which can only match if the current value is also empty.
					if (args != null && args.Count() == 2)
					{
						Guid agentId = args[0] == null ? default(Guid) : new Guid(args[0].ToString());

						Guid incidentId = args[1] == null ? default(Guid) : new Guid(args[1].ToString());

						if (agentId == App.AgentId && incidentId == App.IncidentId)
						{
							Device.BeginInvokeOnMainThread(async () =>
							{
								await BaseViewModel.ShowPopup(
									"Alert",
									AppResource.RemovedFromIncidentMessage,
									"Ok");
								
								// Closes with false, unlike the notification path, and then asks
								// the map to drop this agent's location marker.
								CloseIncident(App.IncidentId.ToString(), false);

								MessagingCenter.Send<HomeTabbedView, Guid>(this, "RemoveOfficerLocation", agentId);

							});
						}
					}
				});
			}

			isOpenLeadDetailPage = false;
		}

		private async void InitiatePage()
		{
			if (brieftab.IsVisible)
			{
				// isBriefViewAdded is what stops a second BriefView being added on later
				// appearances.
				if ((briefView == null || briefView.Children.Count == 0 || (!isBriefViewAdded)))
				{
					briefView.Children.Add(new BriefView());
					isBriefViewAdded = true;
				}
			}
			else
			{
				// Runs only while the busy indicator is the only child, so the team view is built
				// and loaded once. Leads load after making sure an incident id exists, and then
				// the team officers load.
				if (leadsView.Children.Count == 1 && leadsView.Children[0] is BusyIndicatorView)
				{
					TeamTabbedView teamTabbedView = new TeamTabbedView();

					if (teamTabbedView != null)
					{
						// The first tab of TeamTabbedView is expected to hold the LeadView and the
						// second the TeamView.
						if ((teamTabbedView.Content as SfTabView).Items[0].Content is LeadView leadView)
						{
							if (leadView.BindingContext is LeadViewModel leadViewModel)
							{
								if (App.IncidentId == default(Guid))
								{
									await BaseViewModel.GetActiveIncident();
								}

								await leadViewModel.GetInvestigativeLead();
							}
						}
	
						if ((teamTabbedView.Content as SfTabView).Items[1].Content is TeamView teamView)
						{
							if (teamView.BindingContext is TeamViewModel teamViewModel)
							{
								await teamViewModel.GetInvestigativeTeamOfficers();
							}
						}
					}
					// The indicator is swapped for the loaded team view only after both loads
					// finish.
					leadsView.Children.Clear();
					leadsView.Children.Add(teamTabbedView);
				}

				if (mapView.Children.Count == 1 && mapView.Children[0] is BusyIndicatorView)
				{
					// The map view is added next to the busy indicator, not in place of it, and
					// its locations load later on the main thread.
					var mapViewAll = new MapView();
					// Get Officer Locations binding context on main thread
					if (mapViewAll != null)
					{
						Device.BeginInvokeOnMainThread(async () =>
						{
							// Map loading location
							if (mapViewAll.BindingContext is MapViewModel mapViewModel)
							{
								await mapViewModel.GetLocations();
							}
						});
					}
					mapView.Children.Add(mapViewAll);
				}

				if (communicationView.Children.Count == 1 && communicationView.Children[0] is BusyIndicatorView)
				{
					// Waits 200 ms before replacing the indicator with the communication view.
					await Task.Delay(200);
					communicationView.Children.Clear();
					communicationView.Children.Add(new CommunicationView());
				}
			}
		}
	}
}
