/*
 * Builds the officer's list of message partners and keeps it current. GetRecentMessages asks for
 * the agents the officer exchanges messages with, fetches each partner's latest messages and sorts
 * the rows by last message time. Unread counts are never fetched here and are always set to "0".
 * MessagingCenter handlers patch the list afterwards: a message sent on the open page moves its
 * row to the top, a received message or a new conversation reloads all rows, and status, picture
 * or deletion notices touch one row. selectedIndex ties a tap to the later sent-message notices.
 */
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Enums;
using GarviTec.Helper;
using GarviTec.Models;
using GarviTec.Views.Communications;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Message;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels.Communications
{
    /// <summary>
    /// The officer's private incident messages, the latest first (the "Messages" tab of the message page).
    /// </summary>
    [Preserve(AllMembers = true)]
    public class RecentMessageViewModel : BaseViewModel
    {
        #region Private Fields
        /// <summary>
        /// Index of the row whose conversation is open, or null. The sent-message handler relies on
        /// it, so it is cleared on reload and set to 0 when that row moves up.
        /// </summary>
        private int? selectedIndex;
        private ObservableCollection<Chat> recentMessages;
        /// <summary>
        /// Its token is handed to each client call, and the failure popup is skipped after
        /// cancellation.
        /// </summary>
        private CancellationTokenSource cancelToken;
        private bool emptyMessageIsVisible;

        private INavigation Navigation;
        #endregion

        #region Constructor
        public RecentMessageViewModel(INavigation navigation)
        {
            // Property Initialization
            this.Navigation = navigation;
            this.RecentMessages = new ObservableCollection<Chat>();
            this.cancelToken = new CancellationTokenSource();

            // This call runs without being awaited, so the subscriptions below are registered
            // while the fetch is still in progress.
            this.GetRecentMessages();

            // Command Initialization
            this.ItemSelectedCommand = new DelegateCommand(this.SelectedMessage);
            this.NewMessageCommand = new DelegateCommand(this.NewMessage);

            // A message was sent in an open conversation
            MessagingCenter.Subscribe<PrivateMessageViewModel, bool>(this, "UpdateRecentMessage", (sender, args) =>
            {
                // Worked case: row 2 is open and a message goes out. Row 2 gets the page's
                // messages, its last text and time are set again, it moves to index 0, and
                // selectedIndex follows it to 0.
                if (this.selectedIndex != null && sender.PrivateMessages != null)
                {
                    Chat recentChat = this.RecentMessages.ElementAt((int)this.selectedIndex);
                    recentChat.PrivateMessages = sender.PrivateMessages;
                    this.SetLastMessage(recentChat);

                    this.RecentMessages.RemoveAt((int)this.selectedIndex);
                    this.RecentMessages.Insert(0, recentChat);
                    this.selectedIndex = 0;
                }
            });

            // The first message of a new conversation was sent
            MessagingCenter.Subscribe<PrivateMessageViewModel, ObservableCollection<PrivateMessage>>(this, "AddRecentMessage", (sender, args) =>
            {
                // A first message has no existing row, so every row is fetched again, on the UI
                // thread.
                Device.BeginInvokeOnMainThread(() => this.GetRecentMessages());
            });

            MessagingCenter.Subscribe<PrivateMessagePage, bool>(this, "UpdateSelectedIndex", (sender, args) =>
            {
                // Once the index is cleared, sent-message notices are ignored until a row is
                // tapped again.
                this.selectedIndex = null;
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserJoinedArgs>(this, "OnlineStatus", (sender, args) =>
            {
                var recentChat = this.RecentMessages.FirstOrDefault(s => s.Id == args?.AgentId);
                if (recentChat != null)
                {
                    recentChat.IsOnline = args.IsOnline;
                }
            });

            // A message was received
            MessagingCenter.Subscribe<CaptinClientXamarinForms, PrivateMessageArgs>(this, "UpdateMessage", (sender, args) =>
            {
                // Messages for other recipients are ignored. A match reloads all rows rather than
                // changing one.
                if (args != null && args.RecipientId == TorrerioData.AgentId)
                {
                    Device.BeginInvokeOnMainThread(() => this.GetRecentMessages());
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", (sender, args) =>
            {
                var recentChat = this.RecentMessages.FirstOrDefault(s => s.Id == args?.AgentId);
                if (recentChat != null)
                {
                    recentChat.ProfileImage = args.ProfileImagePath;
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserRefreshArgs>(this, "DeleteUser", (sender, args) =>
            {
                var recentChat = this.RecentMessages.FirstOrDefault(s => s.Id == args?.DeleteUserId);
                if (recentChat != null)
                {
                    // Removing the last remaining row turns the empty-list message on.
                    this.RecentMessages.Remove(recentChat);
                    this.EmptyMessageIsVisible = !this.RecentMessages.Any();
                }
            });
        }
        #endregion

        #region Properties
        public DelegateCommand ItemSelectedCommand { get; set; }

        public DelegateCommand NewMessageCommand { get; set; }

        public ObservableCollection<Chat> RecentMessages
        {
            get { return recentMessages; }
            set
            {
                recentMessages = value;
                OnPropertyChanged("RecentMessages");
            }
        }

        public bool EmptyMessageIsVisible
        {
            get { return emptyMessageIsVisible; }
            set
            {
                emptyMessageIsVisible = value;
                OnPropertyChanged("EmptyMessageIsVisible");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the officers the officer exchanges messages with, each with the last message
        /// </summary>
        private async void GetRecentMessages()
        {
            try
            {
                // IsBusy is cleared in finally, whatever the outcome.
                this.IsBusy = true;
                // A missing registration gives null here. The call below then throws, and the
                // catch shows the exception's message.
                var client = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                var result = await client.GetAllPrivateMessageAgents(TorrerioData.AgentId, TorrerioData.AuthToken, this.cancelToken.Token);
                // A null result is silent; a non-null failure shows its Message.
                if (result != null && result.Success)
                {
                    var chats = new ObservableCollection<Chat>();
                    // One row is made per participant of each conversation, leaving out the
                    // officer. Null data yields no rows and shows the empty-list message.
                    foreach (Agent agent in (result.Data ?? new System.Collections.Generic.List<PrivateMessageConversation>())
                        .SelectMany(s => s.Participants).Where(s => s.Id != TorrerioData.AgentId))
                    {
                        // Requests are awaited one partner at a time. The arguments 0 and
                        // TorrerioData.LoadItemCount are passed as they stand, and null data gives
                        // an empty message list.
                        var messages = await client.GetPrivateMessages(TorrerioData.AgentId, agent.Id, TorrerioData.AuthToken, this.cancelToken.Token, 0, TorrerioData.LoadItemCount);
                        // UnReadMessageCount is fixed at "0" here, since no unread request is made
                        // for messages.
                        var recentChat = new Chat()
                        {
                            Id = agent.Id,
                            Name = agent.Name,
                            ProfileImage = agent.ProfileImageUri,
                            IsOnline = agent.IsOnline,
                            UnReadMessageCount = "0",
                            PrivateMessages = new ObservableCollection<PrivateMessage>(messages?.Data ?? new System.Collections.Generic.List<PrivateMessage>()),
                        };
                        this.SetLastMessage(recentChat);
                        chats.Add(recentChat);
                    }

                    // Rows sort descending by last message time with null times at the end: 14:00,
                    // 08:15 and a partner with no messages give that order.
                    this.RecentMessages = new ObservableCollection<Chat>(chats.OrderByDescending(s => s.LastReadDateTime));
                    this.selectedIndex = null;
                    this.EmptyMessageIsVisible = !this.RecentMessages.Any();
                }
                else if (result != null && !this.cancelToken.IsCancellationRequested)
                {
                    await ShowPopup("Alert", result.Message, "Ok");
                }
            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Shows the last message of a conversation ("Photo" for a picture) and its time
        /// </summary>
        private void SetLastMessage(Chat recentChat)
        {
            // Takes the newest message by TimeStamp, whatever the server order. No message gives
            // an empty text and a null time.
            var lastMessage = recentChat.PrivateMessages?.OrderBy(s => s.TimeStamp).LastOrDefault();
            Uri uri = null;
            var isMessageAnUri = Uri.TryCreate(lastMessage?.Content, UriKind.Absolute, out uri) && uri.Scheme == Uri.UriSchemeHttp;
            recentChat.Message = lastMessage == null ? "" : isMessageAnUri ? "Photo" : lastMessage.Content;
            recentChat.LastReadDateTime = lastMessage == null ? (DateTime?)null : TimeConversion.UTCtimetoLocal(lastMessage.TimeStamp);
        }

        private async void SelectedMessage(object obj)
        {
            if (obj is Syncfusion.ListView.XForms.ItemTappedEventArgs args && args.ItemData is Chat recentChat)
            {
                // The index is stored before navigation so that the page's sent-message notices
                // reach this row. The page gets only the messages and the partner's Id, not the
                // row itself.
                this.selectedIndex = RecentMessages.IndexOf(recentChat);
                recentChat.UnReadMessageCount = "0";
                await Navigation.PushAsync(new PrivateMessagePage(recentChat.PrivateMessages, recentChat.Id));
            }
        }

        private async void NewMessage(object obj)
        {
            // Passes PageName.PrivateMessage as text to the participant picker.
            await Navigation.PushAsync(new AddGroupParticipantPage(PageName.PrivateMessage.ToString()));
        }
        #endregion
    }
}
