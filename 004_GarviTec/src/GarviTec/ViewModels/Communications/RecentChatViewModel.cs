/*
 * Builds the officer's list of chat partners and keeps it current. GetRecentChats fetches the
 * conversations, then each other participant's latest messages and unread count, and sorts the
 * rows by last message time. MessagingCenter handlers then patch the list: a message sent on the
 * open chat page refreshes the tapped row and moves it to the top, a received message or a new
 * chat reloads everything, and status, picture or deletion notices change or drop one row.
 * selectedIndex links a tap to the later sent-message notices, and a reload or the chat page's
 * notice clears it.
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
using ZaltaTo.Captin.Models.Chat;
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
    /// The officer's private chats, the latest first (the "Chats" tab of the chat page).
    /// </summary>
    [Preserve(AllMembers = true)]
    public class RecentChatViewModel : BaseViewModel
    {
        #region Private Fields
        /// <summary>
        /// Position in RecentChats of the row last tapped, or null. The sent-message handler edits
        /// the row at this position, so every change of row order here also resets or moves it.
        /// </summary>
        private int? selectedIndex;
        private ObservableCollection<Chat> recentChats;
        /// <summary>
        /// Its token goes to every client call, and a failed result shows no popup once it has been
        /// cancelled.
        /// </summary>
        private CancellationTokenSource cancelToken;
        private bool emptyMessageIsVisible;

        private INavigation Navigation;
        #endregion

        #region Constructor
        public RecentChatViewModel(INavigation navigation)
        {
            // Property Initialization
            this.Navigation = navigation;
            this.RecentChats = new ObservableCollection<Chat>();
            this.cancelToken = new CancellationTokenSource();

            // This call is async void, so the constructor goes on before the load ends. The
            // handlers below may run while RecentChats is still the empty collection set above.
            this.GetRecentChats();

            // Command Initialization
            this.ItemSelectedCommand = new DelegateCommand(this.SelectedChat);
            this.NewChatCommand = new DelegateCommand(this.NewChat);

            // A message was sent in an open chat
            MessagingCenter.Subscribe<PrivateChatViewModel, bool>(this, "UpdateRecentChatMessage", (sender, args) =>
            {
                // Example: the row at index 3 is open and a message is sent. The row takes the
                // page's messages, moves to index 0 and selectedIndex becomes 0, so a second
                // message keeps it at the top.
                if (this.selectedIndex != null && sender.PrivateChatMessages != null)
                {
                    Chat recentChat = this.RecentChats.ElementAt((int)this.selectedIndex);
                    recentChat.PrivateChatMessages = sender.PrivateChatMessages;
                    this.SetLastMessage(recentChat);

                    this.RecentChats.RemoveAt((int)this.selectedIndex);
                    this.RecentChats.Insert(0, recentChat);
                    this.selectedIndex = 0;
                }
            });

            // The first message of a new chat was sent
            MessagingCenter.Subscribe<PrivateChatViewModel, ObservableCollection<PrivateChatMessage>>(this, "AddRecentChatMessage", (sender, args) =>
            {
                // A new chat has no row to patch, so the whole list is fetched again, queued on
                // the UI thread that the bound collection belongs to.
                Device.BeginInvokeOnMainThread(() => this.GetRecentChats());
            });

            MessagingCenter.Subscribe<PrivateChatPage, bool>(this, "UpdateSelectedIndex", (sender, args) =>
            {
                // With the index cleared, later sent-message notices change no row until another
                // row is tapped.
                this.selectedIndex = null;
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserJoinedArgs>(this, "OnlineStatus", (sender, args) =>
            {
                // Only a listed partner changes, in place and without reordering.
                var recentChat = this.RecentChats.FirstOrDefault(s => s.Id == args?.AgentId);
                if (recentChat != null)
                {
                    recentChat.IsOnline = args.IsOnline;
                }
            });

            // A message was received
            MessagingCenter.Subscribe<CaptinClientXamarinForms, PrivateChatMessageArgs>(this, "UpdateChatMessage", (sender, args) =>
            {
                // Only messages addressed to this officer count. The reload also fetches the
                // unread counts from the server again instead of counting them here.
                if (args != null && args.RecipientId == TorrerioData.AgentId)
                {
                    Device.BeginInvokeOnMainThread(() => this.GetRecentChats());
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", (sender, args) =>
            {
                var recentChat = this.RecentChats.FirstOrDefault(s => s.Id == args?.AgentId);
                if (recentChat != null)
                {
                    recentChat.ProfileImage = args.ProfileImagePath;
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserRefreshArgs>(this, "DeleteUser", (sender, args) =>
            {
                var recentChat = this.RecentChats.FirstOrDefault(s => s.Id == args?.DeleteUserId);
                if (recentChat != null)
                {
                    this.RecentChats.Remove(recentChat);
                    this.EmptyMessageIsVisible = !this.RecentChats.Any();
                }
            });
        }
        #endregion

        #region Properties
        public DelegateCommand ItemSelectedCommand { get; set; }

        public DelegateCommand NewChatCommand { get; set; }

        public ObservableCollection<Chat> RecentChats
        {
            get { return recentChats; }
            set
            {
                recentChats = value;
                OnPropertyChanged("RecentChats");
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
        /// Loads the officers the officer chats with, each with the last message
        /// </summary>
        private async void GetRecentChats()
        {
            try
            {
                // IsBusy is reset in finally, so a load that fails or throws also clears the busy
                // state.
                this.IsBusy = true;
                // If the container has no such client, 'as' gives null and the next call throws
                // NullReferenceException, which the catch below shows as a popup.
                var client = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                var result = await client.GetPrivateChatConversationAsync(TorrerioData.AgentId, TorrerioData.AuthToken, this.cancelToken.Token);
                // A null result does nothing: no rows change and no popup shows.
                if (result != null && result.Success)
                {
                    var chats = new ObservableCollection<Chat>();
                    // Null data counts as empty. The participants of all conversations are
                    // flattened and the officer is left out, giving one row per other participant.
                    foreach (Agent agent in (result.Data ?? new System.Collections.Generic.List<PrivateChatConversation>())
                        .SelectMany(s => s.Participants).Where(s => s.Id != TorrerioData.AgentId))
                    {
                        // Each partner costs two requests, awaited one after the other: the
                        // messages (with 0 and TorrerioData.LoadItemCount passed through) and the
                        // unread count, which becomes "0" when the response is null.
                        var messages = await client.GetPrivateChatMessageAsync(TorrerioData.AgentId, agent.Id, TorrerioData.AuthToken, this.cancelToken.Token, 0, TorrerioData.LoadItemCount);
                        var recentChat = new Chat()
                        {
                            Id = agent.Id,
                            Name = agent.Name,
                            ProfileImage = agent.ProfileImageUri,
                            IsOnline = agent.IsOnline,
                            UnReadMessageCount = (await client.GetUnreadChatMessageAsync(TorrerioData.AgentId, agent.Id, TorrerioData.AuthToken, this.cancelToken.Token))?.Data.ToString() ?? "0",
                            PrivateChatMessages = new ObservableCollection<PrivateChatMessage>(messages?.Data ?? new System.Collections.Generic.List<PrivateChatMessage>()),
                        };
                        this.SetLastMessage(recentChat);
                        chats.Add(recentChat);
                    }

                    // Rows without messages have a null time and sort last; for example, times
                    // 10:05, null and 09:30 give the order 10:05, 09:30, null.
                    this.RecentChats = new ObservableCollection<Chat>(chats.OrderByDescending(s => s.LastReadDateTime));
                    // The rebuilt list has new positions, so an old index would point at another
                    // row.
                    this.selectedIndex = null;
                    this.EmptyMessageIsVisible = !this.RecentChats.Any();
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
        /// Shows the last message of a chat ("Photo" for a picture) and its time
        /// </summary>
        private void SetLastMessage(Chat recentChat)
        {
            // Sorting by TimeStamp puts the newest message last whatever order the server used. A
            // null or empty collection gives an empty text and a null time.
            var lastMessage = recentChat.PrivateChatMessages?.OrderBy(s => s.TimeStamp).LastOrDefault();
            Uri uri = null;
            var isMessageAnUri = Uri.TryCreate(lastMessage?.Content, UriKind.Absolute, out uri) && uri.Scheme == Uri.UriSchemeHttp;
            recentChat.Message = lastMessage == null ? "" : isMessageAnUri ? "Photo" : lastMessage.Content;
            recentChat.LastReadDateTime = lastMessage == null ? (DateTime?)null : TimeConversion.UTCtimetoLocal(lastMessage.TimeStamp);
        }

        private async void SelectedChat(object obj)
        {
            if (obj is Syncfusion.ListView.XForms.ItemTappedEventArgs args && args.ItemData is Chat recentChat)
            {
                // The index is recorded before navigating so that messages sent on the opened page
                // can find this row. The unread count is cleared locally, without a server call.
                this.selectedIndex = RecentChats.IndexOf(recentChat);
                recentChat.UnReadMessageCount = "0";
                await Navigation.PushAsync(new PrivateChatPage(recentChat, recentChat.PrivateChatMessages, recentChat.Id));
            }
        }

        private async void NewChat(object obj)
        {
            // Passes PageName.PrivateChat as text to the participant picker.
            await Navigation.PushAsync(new AddGroupParticipantPage(PageName.PrivateChat.ToString()));
        }
        #endregion
    }
}
