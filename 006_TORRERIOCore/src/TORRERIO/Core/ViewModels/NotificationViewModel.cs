/*
 * Loads the signed-in agent's notifications from the Captin client, shows them newest first, and
 * marks them as seen on the server. Tapping an item routes by notification type to a welfare-check
 * modal, a private message or chat, a group chat, a lead, or a team page, after a permission check
 * and a server lookup. Welfare-check notifications can be answered in place with Yes, NeedMedical
 * or No, and the whole list can be cleared in one request. MessagingCenter subscriptions set up in
 * the constructor keep the list in step with group deletions, member removals, reload requests and
 * lead revocations. Every server call goes through helpers that show a popup on failure and return
 * null or false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using GarviTec.Commands;
using TORRERIO.Core.Views;
using Models.Lead;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Chat;
using ZaltaTo.Captin.Models.GroupChat;
using ZaltaTo.Captin.Models.Message;
using ZaltaTo.Captin.Models.Notifications;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using ZaltaTo.Captin.Models.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using GarviTec.DependencyInjection;
using GarviTec.ViewModels;
using ZaltaTo.TORRERIO;
using GarviTec;
using GarviTec.Views.Communications;
using Models.Brief;

namespace TORRERIO.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class NotificationViewModel : BaseViewModel
    {
        #region -- Private Variables --

        /// <summary>
        /// Bound list of visible notifications. Message-trigger notifications are never added here,
        /// although their ids are still marked as seen.
        /// </summary>
        private ObservableCollection<Notification> notificationList;
        /// <summary>
        /// Shared token source, replaced with a new instance before each request by
        /// GetAllNotifications, ClearNotification and the fetch helpers.
        /// </summary>
        private CancellationTokenSource cancelToken;
        private bool emptyMessageIsVisible;
        /// <summary>
        /// Last tapped notification; the "RemoveNotification" subscription removes this item when
        /// told to.
        /// </summary>
        private Notification selectedNotification;
        /// <summary>
        /// Re-entry guard for SendOfficerWelfareCheck, so a second tap while a response is in
        /// flight is ignored; it is reset in the finally block.
        /// </summary>
        private bool canSendOfficerWelfareResponse = true;
        /// <summary>
        /// Re-entry guard for ClearNotification, working the same way as the welfare-response
        /// guard.
        /// </summary>
        private bool canClearNotification = true;
        /// <summary>
        /// Page size passed to the message and chat-group fetches.
        /// </summary>
        private int take = App.LoadMoreMessagesCount;
        /// <summary>
        /// Page offset for the same fetches; nothing in this class assigns it, so it stays 0 and
        /// each fetch asks for the first page of take items.
        /// </summary>
        private int skip;

        #endregion
        public DelegateCommand NotificationTapCommand { get; set; }
        public ICommand YesCommand { get; set; }
        public ICommand MaybeCommand { get; set; }
        public ICommand NoCommand { get; set; }
        public ICommand ClearCommand { get; set; }

        public NotificationViewModel()
        {
            // Commands are created before the list is assigned, so bindings see them as soon as
            // the page attaches.
            InitializeCommands();
            NotificationList = new ObservableCollection<Notification>();
            // Loading runs on the UI thread after the active incident has been fetched, because
            // GetAllNotifications sends App.IncidentId with the request.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetActiveIncident();
                GetAllNotifications();
            });

			// A true payload removes the notification last tapped in this view, but only while an
			// item with the same Id is still in the list.
			MessagingCenter.Subscribe<Object, bool>(this, "RemoveNotification", (sender,args) =>
			{
				if (args && selectedNotification != null && NotificationList.Any(s => s.Id == selectedNotification.Id))
				{
					NotificationList.Remove(selectedNotification);
				}
			});

            // Any sender can force a full reload; it is marshalled to the main thread because the
            // handler updates the bound collection.
            MessagingCenter.Subscribe<Object>(this, "ReloadNotification", (sender) =>
            {
				Device.BeginInvokeOnMainThread(() =>
				{
					GetAllNotifications();
				});
			});

            // Only the current agent's own removal matters: every notification for that agent and
            // group is dropped.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, RemoveMemberFromChatGroupArgs>(this, "RemoveMemberFromGroup", (sender, args) =>
            {
                if (args != null && args.MemberId == App.AgentId)
                {
                    // ToList takes a snapshot, so removing items does not change the collection
                    // the query is still enumerating, which would throw.
                    foreach (var notification in NotificationList.Where(x => x.AgentId == args.MemberId && x.ChatGroupId == args.Id).ToList())
                    {
                        NotificationList.Remove(notification);
                    }
                }
            });
            // The payload is the deleted group's id as a string, and it must be in a format the
            // Guid constructor accepts. Every notification tied to that group is removed.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, string>(this, "DeleteGroup", (sender, args) =>
            {
                if (!string.IsNullOrEmpty(args))
                {
                    var groupId = new Guid(args);
                    foreach (var notification in NotificationList.Where(x => x.ChatGroupId == groupId).ToList())
                    {
                        NotificationList.Remove(notification);
                    }
                }
            });

			// Closes an open lead-detail page when the current agent loses access to that lead.
			MessagingCenter.Subscribe<CaptinClientXamarinForms, InvestigativeLeadArgs>(this, "RefreshLeadByIncidentId", (sender, args) => {

                // Skipped on UWP. The agent ids are compared as strings.
                if (Device.RuntimePlatform != "UWP" && args != null)
				{

					if (App.AgentId.ToString() == args.AgentId.ToString())
					{
						Device.BeginInvokeOnMainThread(async () =>
						{
							// Only the first LeadDetailTabbedPage in the navigation stack is
							// checked, and only when its view model shows the revoked lead's Id.
							if (Application.Current.MainPage.Navigation.NavigationStack.Any(s => s is LeadDetailTabbedPage))
							{
								if (Application.Current.MainPage.Navigation.NavigationStack.FirstOrDefault(s => s is LeadDetailTabbedPage) is LeadDetailTabbedPage leadDetailTabbedPage)
								{
									if (leadDetailTabbedPage.BindingContext is LeadDetailViewModel viewModel)
									{
										if (viewModel != null && viewModel.InvestigativeLead != null && viewModel.InvestigativeLead.Id == args.LeadId)
										{
											// The alert is shown only to an active agent;
											// navigation is unwound either way.
											if ((bool)Application.Current.Properties["IsAgentActive"])
											{
												await ShowPopup("Alert", App.LeadMessgae, "Ok");
											}

											// Pops until two pages remain. For example, a stack of
											// [root, list, lead, subpage] takes two pops and
											// leaves root plus list.
											while (Application.Current.MainPage.Navigation.NavigationStack.Count != 2)
											{
												await Application.Current.MainPage.Navigation.PopAsync();
											}
										}
									}
								}
							}
						});

					}
				}
			});
        }

        #region -- Public properties --

        /// <summary>
        /// Replacing the whole collection raises a change notification; Add and Remove calls on the
        /// existing collection rely on its own change events.
        /// </summary>
        public ObservableCollection<Notification> NotificationList
        {
            get
            {
                return notificationList;
            }
            set
            {
                notificationList = value;
                OnPropertyChanged(nameof(NotificationList));
            }
        }

        /// <summary>
        /// Drives the empty-state message and is recomputed after every load, clear or removal.
        /// </summary>
        public bool EmptyMessageIsVisible
        {
            get
            {
                return emptyMessageIsVisible;
            }
            set
            {
                emptyMessageIsVisible = value;
                OnPropertyChanged(nameof(EmptyMessageIsVisible));
            }
        }

        #endregion

        #region -- Private helpers --

        void InitializeCommands()
        {
            NotificationTapCommand = new DelegateCommand(NotificationItemTapped);
            YesCommand = new Command<object>(YesCommandTapped);
            // MaybeCommand sends the NeedMedical status, not a separate "maybe" value.
            MaybeCommand = new Command<object>(NeedMedicalAssistanceCommandTapped);
            NoCommand = new Command<object>(NoCommandTapped);
            ClearCommand = new Command(ClearNotification);
        }

        /// <summary>
        /// async void, so every failure must be handled inside; the catch block turns exceptions
        /// into popups instead of letting them escape.
        /// </summary>
        async void GetAllNotifications()
        {
            try
            {
                var notificationIds = new List<Guid>();

                // A missing or false IsAgentActive key shows the empty state and sends no request.
                if (!(Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Application.Current.Properties["IsAgentActive"] : false))
                {
                    EmptyMessageIsVisible = true;
                    return;
                }

                IsBusy = true;
                // AgentId is read again from the stored properties on each load; a missing key
                // throws and is handled in the catch below.
                App.AgentId = new Guid(Application.Current.Properties["AgentId"].ToString());
                cancelToken = new CancellationTokenSource();
                var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                ApiResult<List<Notification>> result = await captinClient.GetNotifications(App.IncidentId, App.AgentId, App.AuthToken, cancelToken.Token);

                if (result != null && result.Success && result.Data != null && result.Data.Count > 0)
                {
                    // Only the first record addressed to the agent is removed, and it is removed
                    // before the list is built and the seen ids are collected.
                    var ownerRecord = result.Data.FirstOrDefault(s => s.RecipientId == App.AgentId);
                    if (ownerRecord != null)
                    {
                        result.Data.Remove(ownerRecord);
                    }
                    NotificationList.Clear();
                    // Message-trigger notifications are kept out of the view and the rest are
                    // sorted newest first. Example: 5 results with 1 own record and 2 message
                    // triggers show 2 items.
                    foreach (var notification in result.Data.Where(x => x.NotificationType != NotificationType.NewMessegeTrigger).OrderByDescending(x => x.CreatedDateTime))
                    {
                        // Whenever TryCreate produces a URI (uriResult is not null), the
                        // description is replaced with "Photo"; otherwise it is left as is.
                        var isAbsoluteUrl = Uri.TryCreate(notification.Description, UriKind.Absolute, out var uriResult)
                            && (uriResult.Scheme == Uri.UriSchemeHttp);

                        notification.Description = uriResult == null ? notification.Description : "Photo";

                        NotificationList.Add(notification);
                    }
                    // Seen ids start as the displayed items.
                    notificationIds = NotificationList.Select(x => x.Id).ToList();
                    var messageNofitifcations = result.Data.Where(x => x.NotificationType == NotificationType.NewMessegeTrigger);
                    if (messageNofitifcations.Any()) //to exclude messages notification from list but include them from being marked as seen since they are handled seperatly
                    {
                        // Union merges in the message-trigger ids without duplicates. In the
                        // 5-item example, 4 ids are marked seen: the 2 shown and the 2 message
                        // triggers.
                        notificationIds = notificationIds.Union(messageNofitifcations.Select(x => x.Id)).ToList();
                    }
                    await captinClient.UpdateSeenNotifcations(notificationIds, App.AuthToken, cancelToken.Token);
                    if (!result.Success)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                    // The empty state can still appear after a successful load, for example when
                    // every result was the agent's own record or a message trigger.
                    EmptyMessageIsVisible = !NotificationList.Any();
                    IsBusy = false;
                }
                else
                {
                    // This branch covers both a failed result and a successful empty one; only the
                    // failure shows the server message.
                    if (!result.Success)
                    {
                        IsBusy = false;
                        await ShowPopup("Alert", result.Message, "Ok");
                        return;
                    }
                    IsBusy = false;
                    EmptyMessageIsVisible = true;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                // A missing AgentId after an error gets the key-not-found text instead of the
                // exception message, followed by a sign-out broadcast.
                await ShowPopup("Alert", Application.Current.Properties.ContainsKey("AgentId") ? BaseViewModel.ErrorMessage + ex.Message : BaseViewModel.KeyNotFoundMessage, "Ok"); //if agent was deleted from server, the AgentId properity will be empty after gettiing and error and a re-signout will be the only outcome
                if (!Application.Current.Properties.ContainsKey("AgentId"))
                {
                    MessagingCenter.Send<Object>(Application.Current, "Signout");
                }
            }
           
        }

        /// <summary>
        /// The flag is cleared before any await and restored in finally, so overlapping taps cannot
        /// send two clear requests.
        /// </summary>
        async void ClearNotification(object obj)
        {
            if (canClearNotification)
            {
                canClearNotification = false;

                try
                {
                    // An empty list sends nothing and shows no message.
                    if (NotificationList.Any())
                    {
                        IsBusy = true;
                        App.AgentId = new Guid(Application.Current.Properties["AgentId"].ToString());
                        cancelToken = new CancellationTokenSource();
                        var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                        // The full current list is sent; the view is emptied only if the server
                        // returns Success with Data true.
                        ApiResult<bool> result = await captinClient.ClearAllNotifications(NotificationList.ToList(), App.AuthToken, cancelToken.Token);
                        if (result != null && result.Success && result.Data)
                        {
                            NotificationList.Clear();
                            EmptyMessageIsVisible = true;
                            IsBusy = false;
                        }
                        else if (result.Success && !result.Data)
                        {
                            IsBusy = false;
                            await ShowPopup("Alert", ErrorMessage, "Ok");
                        }
                        else
                        {
                            IsBusy = false;
                            await ShowPopup("Alert", result.Message, "Ok");
                        }
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    await ShowPopup("Alert", Application.Current.Properties.ContainsKey("AgentId") ? BaseViewModel.ErrorMessage + ex.Message : BaseViewModel.KeyNotFoundMessage, "Ok"); //if agent was deleted from server, the AgentId properity will be empty after gettiing and error and a re-signout will be the only outcome
                    if (!Application.Current.Properties.ContainsKey("AgentId"))
                    {
                        MessagingCenter.Send<Object>(Application.Current, "Signout");
                    }
                }
                finally
                {
                    canClearNotification = true;
                }
            }
        }

        /// <summary>
        /// Expects an argument with an ItemData property, such as list tap event args. That
        /// property's value is matched to a notification and routed by NotificationType.
        /// </summary>
        private async void NotificationItemTapped(object obj)
        {
            var notificationGroup = obj.GetType().GetProperty("ItemData").GetValue(obj, null); // group

            if (notificationGroup is Notification notification)
            {
                // Stored so that a later "RemoveNotification" message can remove this item once
                // the opened page finishes with it.
                selectedNotification = notification;
                if (notification.NotificationType == NotificationType.OfficerWelfareCheckTrigger)
                {
                    // Welfare checks open only for an active agent. The welfare page is pushed
                    // modally first, and "OpenWelfarePopup" is sent after the push completes.
                    if (Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Application.Current.Properties["IsAgentActive"] : false)
                    {
                        await Application.Current.MainPage.Navigation.PushModalAsync(new OfficerWelfareCheckMainPage(notification.OfficerWelfareCheckId));
                        MessagingCenter.Send<object>(this, "OpenWelfarePopup");
                    }
                    else
                    {
                        await ShowPopup("Alert", AppResource.ActivateToResponseWelfareCheckMessage, "Ok");
                    }
                }
                else if (notification.NotificationType == NotificationType.PrivateMessageTrigger)
                {
                    // For private messages, RecipientId is used as the conversation partner and
                    // the view permission must be granted. A null result from the fetch means a
                    // popup was already shown, so nothing is pushed.
                    if (selectedNotification.RecipientId != null && Permissions.CanViewMessageList)
                    {
                        var participantId = selectedNotification.RecipientId.Value;

                        IsBusy = true;
                        var privateMessages = await GetPrivateMessage(App.AgentId, participantId);
                        IsBusy = false;

                        if (privateMessages != null)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new GarviTec.Views.Communications.PrivateMessagePage(privateMessages));
                        }
                    }
                    else
                    {
                        await ShowPopup("Alert", MessagePageDeniedErrorMessage, "Ok");
                    }
                }
                else if (notification.NotificationType == NotificationType.PrivateChatTrigger)
                {
                    // Same flow for private chat, gated by the chat permission instead of the
                    // message-list permission.
                    if (selectedNotification.RecipientId != null && Permissions.CanChat)
                    {

                        var chatParticipantId = (Guid)selectedNotification.RecipientId;

                        IsBusy = true;
                        var privateChatMessages = await GetPrivateChatMessage(App.AgentId, chatParticipantId);
                        IsBusy = false;

                        if (privateChatMessages != null)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new PrivateChatPage(null, privateChatMessages));
                        }
                    }
                    else
                    {
                        await ShowPopup("Alert", ChatPageDeniedErrorMessage, "Ok");
                    }
                }
                else if (notification.NotificationType == NotificationType.GroupChatTrigger)
                {
                    // Group chat is keyed by ChatGroupId. A null result covers both a failed
                    // request and a group the agent is no longer in.
                    if (selectedNotification.ChatGroupId != null && Permissions.CanChat)
                    {

                        var chatGroupId = (Guid)selectedNotification.ChatGroupId;

                        IsBusy = true;
                        var groupChatMessages = await GetGroupChatMessages(App.AgentId, chatGroupId);
                        IsBusy = false;

                        if (groupChatMessages != null)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new GroupChatPage(groupChatMessages));
                        }
                    }
                    else
                    {
                        await ShowPopup("Alert", GroupChatPageDeniedErrorMessage, "Ok");
                    }
                }
                else if (notification.NotificationType == NotificationType.InvestigativeLeadTrigger)
                {
                    // Only the Id is set on the lead passed to the detail page. Access is checked
                    // on the server first, and a false result is shown as "removed from lead".
                    if (selectedNotification.InvestigativeLeadId != null && Permissions.CheckLeadsPermissionsInMobile())
                    {

                        InvestigativeLead investigativeLead = new InvestigativeLead
                        {
                            Id = (Guid)selectedNotification.InvestigativeLeadId
                        };

                        IsBusy = true;
                        var isAvailable = await CheckInvestigativeLeadIsAvailable(investigativeLead.Id);
                        IsBusy = false;

                        if (isAvailable)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new LeadDetailTabbedPage(investigativeLead));
                        }
                        else
                        {
                            // This alert also appears after a failed availability request,
                            // following that request's own error popup.
                            await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.YouRemovedFromLeadMessage, AppResource.OkText);
                        }
                    }
                    else
                    {
                        await ShowPopup("Alert", LeadDeniedErrorMessage, "Ok");
                    }

                }
                else if (notification.NotificationType == NotificationType.InvestigativeTeamTrigger)
                {
                    // The team page is built inline around a TeamView. A null officer list is
                    // reported as removal from the team, even when the fetch itself failed.
                    if (selectedNotification.InvestigativeTeamId != null && Permissions.CanViewInvestigativeTeamsList)
                    {

                        var investigativeTeamId = (Guid)selectedNotification.InvestigativeTeamId;

                        IsBusy = true;
                        var investigativeTeamOfficers = await GetInvestigativeTeamOfficers(investigativeTeamId);
                        IsBusy = false;

                        if (investigativeTeamOfficers != null)
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new ContentPage
                            {
                                Title = "Teams",
                                Padding = new Thickness(16, 0),
                                Content = new TeamView(investigativeTeamOfficers)
                            });
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(AppResource.AlertText, AppResource.YouRemovedFromTeamMessage, AppResource.OkText);
                        }
                    }
                    else
                    {
                        await ShowPopup("Alert", TeamDeniedErrorMessage, "Ok");
                    }
                }
            }
        }

        /// <summary>
        /// The three welfare reply handlers differ only in the status they send. Each one ignores
        /// arguments that are not a Notification and requires an active agent.
        /// </summary>
        private async void YesCommandTapped(object obj)
        {
            if (obj is Notification)
            {
                Notification notification = (Notification)obj;

                if (Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Application.Current.Properties["IsAgentActive"] : false)
                {
                    await SendOfficerWelfareCheck(notification, OfficerWelfareStatus.Yes);
                }
                else
                {
                    await ShowPopup("Alert", AppResource.ActivateToResponseWelfareCheckMessage, "Ok");
                }
            }
        }

        private async void NeedMedicalAssistanceCommandTapped(object obj)
        {
            if (obj is Notification)
            {
                Notification notification = (Notification)obj;


                if (Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Application.Current.Properties["IsAgentActive"] : false)
                {
                    await SendOfficerWelfareCheck(notification, OfficerWelfareStatus.NeedMedical);
                }
                else
                {
                    await ShowPopup("Alert", AppResource.ActivateToResponseWelfareCheckMessage, "Ok");
                }
            }
        }

        private async void NoCommandTapped(object obj)
        {
            if (obj is Notification)
            {
                Notification notification = (Notification)obj;


                if (Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Application.Current.Properties["IsAgentActive"] : false)
                {
                    await SendOfficerWelfareCheck(notification, OfficerWelfareStatus.No);
                }
                else
                {
                    await ShowPopup("Alert", AppResource.ActivateToResponseWelfareCheckMessage, "Ok");
                }
            }
        }

        /// <summary>
        /// Sends one welfare reply and removes the notification once the server confirms. The flag
        /// drops duplicate replies that arrive while a request is in flight.
        /// </summary>
        private async Task SendOfficerWelfareCheck(Notification notification, OfficerWelfareStatus officerWelfareStatus)
        {
            if (canSendOfficerWelfareResponse)
            {
                canSendOfficerWelfareResponse = false;

                try
                {
                    IsBusy = true;
                    // OfficerWelfareCheckId.Value throws when the id is absent; that exception
                    // ends up in the catch below with the generic error text.
                    OfficerWelfareCheck officerWelfareCheck = new OfficerWelfareCheck()
                    {
                        AgentId = notification.AgentId,
                        Comment = null,
                        DigitalArtifact = null,
                        OfficerWelfareStatus = officerWelfareStatus,
                        Id = notification.OfficerWelfareCheckId.Value,
                        IncidentId = App.IncidentId,
                    };

                    // Uses its own token source, so the shared cancelToken is not replaced during
                    // a welfare reply.
                    var welfareCancelToken = new CancellationTokenSource();
                    var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                    var result = await captinClient.UpdateOfficerWelfareCheck(officerWelfareCheck, App.AgentId, App.AuthToken, welfareCancelToken.Token);

                    // Success with Data present removes the item, and the empty state turns on
                    // once the last item is gone.
                    if (result.Data != null && result.Success)
                    {
                        IsBusy = false;

                        NotificationList.Remove(notification);

                        if (!NotificationList.Any())
                        {
                            EmptyMessageIsVisible = true;
                        }
                    }
                    else if (result.Success && result.Data == null)
                    {
                        IsBusy = false;
                        await ShowPopup("Alert", ErrorMessage, "Ok");
                    }
                    else if (!result.Success) //this is not current, is made for future potential errors
                    {
                        IsBusy = false;
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    // A null notification fails when its fields are read above; that case gets the
                    // null-specific message.
                    await ShowPopup("Alert", notification == null ? NullErrorMessage : ErrorMessage + ex.Message, "Ok");
                }
                finally
                {
                    canSendOfficerWelfareResponse = true;
                }
            }
        }

        /// <summary>
        /// Fetches the first page of private messages between the two agents. Null tells the caller
        /// not to navigate, and a failure popup has already been shown when the request was
        /// unsuccessful.
        /// </summary>
        private async Task<ObservableCollection<PrivateMessage>> GetPrivateMessage(Guid senderId, Guid participantId)
        {
            try
            {
                cancelToken = new CancellationTokenSource();
                var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                ApiResult<List<PrivateMessage>> result = await captinClient.GetPrivateMessages(senderId, participantId, App.AuthToken, cancelToken.Token, skip, take);

                if (result != null && result.Success)
                {
                    // Wrapped in an ObservableCollection because the private message page takes
                    // one directly.
                    return new ObservableCollection<PrivateMessage>(result.Data);
                }
                else
                {
                    if (!result.Success)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                    return null;
                }


            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
                return null;
            }
        }

        /// <summary>
        /// Same contract as GetPrivateMessage, for private chat messages.
        /// </summary>
        private async Task<ObservableCollection<PrivateChatMessage>> GetPrivateChatMessage(Guid senderId, Guid participantId)
        {
            try
            {
                cancelToken = new CancellationTokenSource();
                var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                ApiResult<List<PrivateChatMessage>> result = await captinClient.GetPrivateChatMessageAsync(senderId, participantId, App.AuthToken, cancelToken.Token, skip, take);

                if (result != null && result.Success)
                {
                    return new ObservableCollection<PrivateChatMessage>(result.Data);
                }
                else
                {
                    if (!result.Success)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }

                    return null;
                }
            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
                return null;
            }
        }

        /// <summary>
        /// Looks for the group in the agent's first page of chat groups and maps it to the chat
        /// model the group chat page uses; null means no navigation.
        /// </summary>
        private async Task<GarviTec.Models.Chat> GetGroupChatMessages(Guid senderId, Guid groupId)
        {
            ChatGroup chatGroup = null;

            try
            {
                cancelToken = new CancellationTokenSource();
                var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                ApiResult<List<ChatGroup>> result = await captinClient.GetChatGroups(senderId, App.AuthToken, cancelToken.Token, skip, take);

                if (result != null && result.Success)
                {
                    // A group missing from the returned page is reported as the agent having been
                    // removed from it.
                    chatGroup = result.Data.Where(group => group.Id == groupId).FirstOrDefault();
                    if (chatGroup == null)
                    {
                        await ShowPopup("Alert", AppResource.YouRemovedFromThisGroup, "Ok");
                        return null;
                    }
                    
                    // The newest message by TimeStamp is tested as a URI. With no messages the
                    // content is null, TryCreate fails, and uriResult stays null.
                    var isAbsoluteUrl = Uri.TryCreate(chatGroup.Messages?.OrderBy(s => s.TimeStamp)?.LastOrDefault()?.Content, UriKind.Absolute, out var uriResult)
                        && (uriResult.Scheme == Uri.UriSchemeHttp);

                    return new GarviTec.Models.Chat()
                    {
                        Id = chatGroup.Id,
                        Name = chatGroup.GroupName,
                        ProfileImage = chatGroup.GroupImage,
                        Message = !chatGroup.Messages.Any() ? "" : uriResult != null ? "Photo" : chatGroup.Messages.OrderBy(s => s.TimeStamp)?.LastOrDefault()?.Content,
                        UnReadMessageCount = chatGroup.UnreadGroupChatMessages.Any() ? chatGroup.UnreadGroupChatMessages[0].UnreadGroupMessageCount.ToString() : "0",
                        LastReadDateTime = !chatGroup.Messages.Any() ? null : chatGroup.Messages.OrderBy(s => s.TimeStamp)?.LastOrDefault()?.TimeStamp,
                        GroupChatMembers = chatGroup.Members,
                        GroupChatMessages = chatGroup.Messages,
                        IsAdmin = chatGroup.OwnerId == App.AgentId ? true : false,
                        CreatedUTC = chatGroup.CreatedUTC,
                        GroupOwnerName = chatGroup.Owner?.FirstName + " " + chatGroup.Owner?.LastName,
                        GroupOwnerId = chatGroup.OwnerId
                    };
                    
                }
                else
                {
                    if (!result.Success)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Exceptions before a group is found show the null-specific message; later ones
                // show the generic text plus the exception message.
                await ShowPopup("Alert", chatGroup == null ? NullErrorMessage : ErrorMessage + ex.Message, "Ok");
                return null;
            }
        }

        /// <summary>
        /// True only when the request succeeds and the server reports the lead as available for
        /// this agent. A successful false result returns false silently, while a failed request
        /// shows its message first.
        /// </summary>
        private async Task<bool> CheckInvestigativeLeadIsAvailable(Guid leadId)
        {
            try
            {
                cancelToken = new CancellationTokenSource();
                var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                ApiResult<bool> result = await captinClient.CheckLeadIsAvailable(leadId, App.AgentId, App.AuthToken, cancelToken.Token);

                if (result != null && result.Success && result.Data)
                {
                    return true;
                }
                else
                {
                    if (!result.Success)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
                return false;
            }
        }

        /// <summary>
        /// Returns the team's officers, or null after showing the server or exception message; the
        /// caller treats null as removal from the team.
        /// </summary>
        private async Task<List<Agent>> GetInvestigativeTeamOfficers(Guid teamId)
        {
            try
            {
                cancelToken = new CancellationTokenSource();
                var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                ApiResult<List<Agent>> result = await captinClient.GetInvestigativeTeamOfficers(teamId, App.AgentId, App.AuthToken, cancelToken.Token);

                if (result != null && result.Success)
                {
                    return result.Data;
                }
                else
                {
                    if (!result.Success)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
                return null;
            }
        }
        #endregion
    }
}
