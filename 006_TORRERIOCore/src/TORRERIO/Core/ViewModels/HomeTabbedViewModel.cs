using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.ViewModels;
using GarviTec.ViewModels.Communications;
using GarviTec.Views.Communications;
using TORRERIO.Core.Views;
using ZaltaTo.TORRERIO;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Chat;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.ViewModels
{
    /// <summary>
    /// Owns the home badge count and the comment popup state. The constructor subscribes to pushed
    /// client messages that refresh the badge.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class HomeTabbedViewModel : BaseViewModel
    {
        bool isOpen;
        string comment;
        string notificationsCount;
        /// <summary>
        /// Starts true and is cleared only in the constructor, when the stored active flag is
        /// missing or false.
        /// </summary>
        bool isActive = true;
        public HomeTabbedViewModel()
        {
            CancelCommand = new DelegateCommand(CancelComment);
            SubmitCommand = new DelegateCommand(SubmitComment);
            ActivateCommand = new DelegateCommand(ActiveOfficer);
            NotificationCommand = new DelegateCommand(NavigateToNotificationPage);
           

            if (!(Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Application.Current.Properties["IsAgentActive"] : false))
            {
                IsActive = false;
            }

            // The sender decides the popup state; its bool payload is copied straight into IsOpen.
            MessagingCenter.Subscribe<MessageICViewModel, bool>(this, "CloseCommentIC", (sender, args) =>
            {
                IsOpen = args;
            });

            // Every subscription below follows one pattern. If NotificationPage is on top, the
            // user gets an alert and the page is told to reload, and the badge is left alone.
            // Otherwise the count is refreshed, subject to each message's own filter.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, PrivateChatMessageArgs>(this, "UpdateChatNotificationCount", (sender, args) =>
            {
                // Only private chat messages sent by someone else to this agent count. The agent's
                // own messages coming back are ignored.
                if (args != null && App.AgentId != args.UserId && App.AgentId == args.RecipientId)
                {
                    if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is NotificationPage)
                    {
                        // The alert is awaited before "ReloadNotification" is sent, so the list
                        // reloads only after the user dismisses it.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await ShowPopup("Alert", AppResource.NotifcationArrivedMessage, "Ok");
                            MessagingCenter.Send<object>(this, "ReloadNotification");
                        });
                    }
                    else
                    {
                        // On the chat screens, the badge is refreshed only when a PrivateChatPage
                        // is on top. With ChatTabbedPage on top the cast below gives null and
                        // nothing is refreshed.
                        if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is ChatTabbedPage || Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is PrivateChatPage)
                        {
                            var privateChatPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as PrivateChatPage;
                            if (privateChatPage != null)
                            {
                                var privateChatViewModel = privateChatPage.BindingContext as PrivateChatViewModel;
                                if (privateChatViewModel != null)
                                {
                                    // The id of the other participant comes from the chat, else
                                    // from newMember, else from the loaded messages below.
                                    Guid? currentPage = privateChatViewModel.Chat?.Id ?? privateChatViewModel.newMember?.Id;
                                    if (currentPage == null && privateChatViewModel.PrivateChatMessages != null && privateChatViewModel.PrivateChatMessages.Any())
                                    {
                                        // This takes the sender of the first message this agent
                                        // did not send. Failing that, it takes the recipient of
                                        // the first message not addressed to this agent. Either
                                        // way it is the other party.
                                        Agent agent = privateChatViewModel.PrivateChatMessages?.FirstOrDefault(s => s.SenderId != App.AgentId)?.Sender
                                            ?? privateChatViewModel.PrivateChatMessages?.FirstOrDefault(s => s.RecipientId != App.AgentId)?.Recipient;
                                        currentPage = agent.Id;
                                    }

                                    // A message from the person in the open chat does not raise
                                    // the badge. A null id compares unequal to any sender, so the
                                    // count is refreshed.
                                    if (currentPage != args.UserId)
                                    {
                                        // The badge setter raises PropertyChanged, so the refresh
                                        // is posted to the main thread.
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            await GetNotificationCount();
                                        });
                                    }
                                }
                            }
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await GetNotificationCount();
                            });
                        }
                    }
                }
            });


            MessagingCenter.Subscribe<CaptinClientXamarinForms, PrivateMessageArgs>(this, "UpdateMessageNotificationCount", (sender, args) =>
            {
                if (args != null && App.AgentId != args.UserId && App.AgentId == args.RecipientId)
                {

                    if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is NotificationPage)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await ShowPopup("Alert", AppResource.NotifcationArrivedMessage, "Ok");
                            MessagingCenter.Send<object>(this, "ReloadNotification");
                        });
                    }
                    else
                    {
                        

                        // The private message badge is not refreshed while MessageTabbedPage or
                        // PrivateMessagePage is on top.
                        if (!(Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is MessageTabbedPage)
                      && !(Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is PrivateMessagePage))
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await GetNotificationCount();
                            });
                        }
                    }
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, GroupChatMessageArgs>(this, "UpdateGroupChatMessageNotificationCount", (sender, args) =>
            {
                // Group chat messages have no recipient check. Any message not sent by this agent
                // counts.
                if (args != null && App.AgentId != args.UserId)
                {
                    if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is NotificationPage)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await ShowPopup("Alert", AppResource.NotifcationArrivedMessage, "Ok");
                            MessagingCenter.Send<object>(this, "ReloadNotification");
                        });
                    }
                    else
                    {
                        // Skipped while ChatTabbedPage or GroupChatPage is on top.
                        if (!(Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is ChatTabbedPage)
                            && !(Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is GroupChatPage))
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await GetNotificationCount();
                            });
                        }
                    }

                }
            });
            
            MessagingCenter.Subscribe<CaptinClientXamarinForms, RemoveMemberFromChatGroupArgs>(this, "RemoveMemberFromGroup", (sender, args) =>
            {
                // Only the removal of this agent from a group affects its badge.
                if (args != null && args.MemberId == App.AgentId)
                {
                    if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is NotificationPage)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await ShowPopup("Alert", AppResource.NotifcationArrivedMessage, "Ok");
                           MessagingCenter.Send<object>(this, "ReloadNotification");
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await GetNotificationCount();
                        });
                    }
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, string>(this, "DeleteGroup", (sender, args) =>
            {
                if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is NotificationPage)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ShowPopup("Alert", AppResource.NotifcationArrivedMessage, "Ok");
                        MessagingCenter.Send<object>(this, "ReloadNotification");
                    });
                }
                else
                {
                    // A null or empty group payload is ignored here. On NotificationPage the alert
                    // is shown regardless.
                    if (!string.IsNullOrEmpty( args))
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await GetNotificationCount();
                        });
                    }
                }
            });
            MessagingCenter.Subscribe<CaptinClientXamarinForms,Guid>(this, "UpdateLeadNotificationCount", (sender, args) =>
            {
                // The NotificationPage check comes before the id check. A lead for another agent
                // still triggers the alert while that page is open.
                if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is NotificationPage)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ShowPopup("Alert", AppResource.NotifcationArrivedMessage, "Ok");
                        MessagingCenter.Send<object>(this, "ReloadNotification");
                    });
                }
                else
                {
                    if (args == App.AgentId)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await GetNotificationCount();
                        });
                    }
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateIncidentNotification", (sender, args) =>
            {
                if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is NotificationPage)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ShowPopup("Alert", AppResource.NotifcationArrivedMessage, "Ok");
                        MessagingCenter.Send<object>(this, "ReloadNotification");
                    });
                }
                else
                {
                    if (args != null  && args.AgentId == App.AgentId)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // With no incident selected, GetNotificationCount does nothing, so the
                            // badge is bumped locally instead. Empty becomes "1", and "3" becomes
                            // "4".
                            if (App.IncidentId != default(Guid))
                            {
                                await GetNotificationCount();
                            }
                            else
                            {
                                NotificationsCount = string.IsNullOrEmpty(NotificationsCount) ? "1" : (int.Parse(NotificationsCount) + 1).ToString();
                            }
                        });
                    }
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, string>(this, "UpdateBriefNotificationCount", (sender, args) =>
            {
                if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is NotificationPage)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ShowPopup("Alert", AppResource.NotifcationArrivedMessage, "Ok");
                        MessagingCenter.Send<object>(this, "ReloadNotification");
                    });
                }
                else
                {
                    if (args != null )
                    {
                        // The payload is compared as text with Guid.ToString(), which is lowercase
                        // and hyphenated. Any other formatting of the same id does not match.
                        if(args == App.AgentId.ToString())
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await GetNotificationCount();
                            });
                        }
                    }
                }
            });
        }

        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand SubmitCommand { get; set; }
        public DelegateCommand ActivateCommand { get; set; }
        public DelegateCommand NotificationCommand { get; set; }

        public bool IsOpen
        {
            get => isOpen;
            set
            {
                isOpen = value;
                OnPropertyChanged("IsOpen");
            }
        }

        public string Comment
        {
            get => comment;
            set
            {
                comment = value;
            }
        }

        public bool IsActive
        {
            get => isActive;
            set
            {
                isActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        public string NotificationsCount
        {
            get => notificationsCount;
            set
            {
                // "0" is stored as empty so the badge hides instead of showing zero. Every other
                // value is kept as given.
                if(value.Equals("0")){
                    notificationsCount = string.Empty; 
                }
                else { notificationsCount = value; }
                OnPropertyChanged("NotificationsCount");
            }
        }

        /// <summary>
        /// Submit and cancel both only close the popup. Comment is not sent anywhere here.
        /// </summary>
        void SubmitComment(object obj)
        {
            IsOpen = false;
        }

        void CancelComment(object obj)
        {
            IsOpen = false;
        }

        void ActiveOfficer(object obj)
        {
            // Subscribers to "Activate" must use HomeTabbedViewModel as sender type and bool as
            // the argument. The payload is always true.
            MessagingCenter.Send(this, "Activate", true);
        }

        private async void NavigateToNotificationPage(object obj)
        {
            // Cleared before the push so the badge disappears as soon as notifications are opened.
            NotificationsCount = string.Empty;
            await Application.Current.MainPage.Navigation.PushAsync(new NotificationPage());
        }

        public async Task GetNotificationCount()
        {
            try
            {
                // An inactive agent gets an empty badge and no server call.
                if (!(Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Application.Current.Properties["IsAgentActive"] : false))
                {
                    NotificationsCount = string.Empty;
                    return;
                }
                // With no incident selected (default Guid), the badge is left unchanged. This is
                // why the incident handler counts locally.
                if (App.IncidentId != default(Guid))
                {
                    // Cleared before the request, so the badge is empty while waiting and stays
                    // empty if the call fails.
                    NotificationsCount = string.Empty;
                    var cancellationToken = new CancellationTokenSource();

                    ApiResult<int> result = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetAgentNotificationsCount(App.IncidentId, App.AgentId, App.AuthToken, cancellationToken.Token);
                    if (!result.Success)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                        return;
                    }

                    // A count of 0 becomes empty through the setter.
                    NotificationsCount = result.Data.ToString();

                }
            }
            catch (Exception ex)
            {
                // Any exception, including network failures, ends as an alert instead of reaching
                // the caller.
                await ShowPopup("Alert", ex.Message, "Ok");
            }

        }
    }
}
