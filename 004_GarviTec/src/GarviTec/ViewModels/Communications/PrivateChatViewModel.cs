/*
 * Drives a one-to-one chat screen. It loads a conversation's history from a remote client, turns
 * each stored record into a Syncfusion text or image chat item in Messages, and sends new typed
 * text or uploaded images. The constructor wires the commands and the MessagingCenter
 * subscriptions that react to online status, incoming messages, profile image changes and photos
 * picked on another page. PrivateChatMessages holds the raw server records and Messages holds the
 * display items. Most methods find the other participant from the first record not sent by, or not
 * addressed to, TorrerioData.AgentId, and fall back to newMember or Chat when there is no history.
 * The skip and take fields carry paging state from the first load into LoadMoreChatMessages, and
 * every remote call shares cancelToken.
 */
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Helper;
using GarviTec.Models;
using GarviTec.Views;
using Microsoft.Extensions.DependencyInjection;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Infrastructure.Helper;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Chat;
using ZaltaTo.Captin.Models.Notifications;
using ZaltaTo.Captin.Models.Resources;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Chat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ChatModel = GarviTec.Models.Chat;

namespace GarviTec.ViewModels.Communications
{
    /// <summary>
    /// Private chat view model.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class PrivateChatViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// The cancel.
        /// </summary>
        private CancellationTokenSource cancelToken;

        /// <summary>
        /// To restrict user from sending multiple message at once.
        /// </summary>
        private bool canSendMessage = true;

        /// <summary>
        /// To restrict user to open attachment in Windows 
        /// without selecting attachment after successfully loading previous attachment.
        /// </summary>
        private bool canAddAttachment = true;

        /// <summary>
        /// The messages.
        /// </summary>
        private ObservableCollection<object> messages;

        /// <summary>
        /// The private chat messages.
        /// </summary>
        private ObservableCollection<PrivateChatMessage> privateChatMessages;

        /// <summary>
        /// The current user.
        /// </summary>
        private Author currentUser;

        /// <summary>
        /// The chat message.
        /// </summary>
        private string chatMessage;

        /// <summary>
        /// The sender author.
        /// </summary>
        private Author senderAuthor;

        /// <summary>
        /// The is online.
        /// </summary>
        private bool isOnline;

        /// <summary>
        /// The new member.
        /// </summary>
        public Agent newMember;

        /// <summary>
        /// The is chat.
        /// </summary>
        private ChatModel chat;

        /// <summary>
        /// The skip.
        /// </summary>
        private int skip;

        /// <summary>
        /// The take.
        /// </summary>
        private int take = TorrerioData.LoadItemCount;

        /// <summary>
        /// The navigation.
        /// </summary>
        private INavigation Navigation;

        /// <summary>
        /// The is enable.
        /// </summary>
        private bool isSendButtonEnabled;

        /// <summary>
        /// The load more behavior.
        /// </summary>
        private LoadMoreOption loadMoreBehavior;

        /// <summary>
        /// Indicates if is loading more chat messages.
        /// </summary>
        private bool isLoadMoreChatMessages;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PrivateChatViewModel"/> class.
        /// </summary>
        /// <param name="_chat">Chat.</param>
        /// <param name="privateChatMessages">Private chat messages.</param>
        /// <param name="recipientId">Recipient.</param>
        /// <param name="navigation">Navigation</param>
        /// <param name="selectedOfficers">Selected officers.</param>
        /// <param name="selectedAgent">Selected agent.</param>
        public PrivateChatViewModel(ChatModel _chat, ObservableCollection<PrivateChatMessage> privateChatMessages,
            Guid? recipientId, INavigation navigation, ObservableCollection<object> selectedOfficers = null, Agent selectedAgent = null)
        {
            // Stored first because PopupView pops this page and NavigateToUserProfile pushes a
            // profile page through it.
            Navigation = navigation;
            Chat = _chat;
            PrivateChatMessages = privateChatMessages;
            // One token source is passed to every remote call in this class, and failure alerts
            // are shown only while it has not been cancelled.
            cancelToken = new CancellationTokenSource();
            // Starts empty and is filled by GenerateMessages, UpdateMessages, LoadMoreChatMessages
            // and SendMessage; CurrentUser is a blank Author used as the author of the local
            // agent's items.
            Messages = new ObservableCollection<object>();
            CurrentUser = new Author();

            // GetChatMessages sets SenderAuthor and newMember at once and only queues the history
            // fetch, so the subscriptions below can already match incoming events against
            // newMember.
            if (selectedOfficers != null || selectedAgent != null)
            {
                GetChatMessages(selectedOfficers, selectedAgent);
            }

            // With a recipientId, PrivateChatMessages is replaced by the first page from the
            // server; without one, the collection passed in is rendered. The work is queued on the
            // main thread, so it completes after the constructor returns.
            GetandGeneratePrivateMessages(recipientId);
            BackButtonCommand = new DelegateCommand(PopupView);
            CallCommand = new Command(MakeCall);
            AttachmentCommand = new DelegateCommand(AddAttachment);
            CameraCommand = new DelegateCommand(OpenCamera);
            // The predicate reads IsSendButtonEnabled each time it is queried, and that property's
            // setter calls ChangeCanExecute, so the command's enabled state follows the typed
            // text.
            SendCommand = new Command(SendButtonClicked, CanExecuteSendButton());
            ViewProfileCommand = new DelegateCommand(NavigateToUserProfile);

            // Photos chosen on the picker page arrive as a collection of objects. Each item that
            // is a Photo is sent in turn, so on platforms other than UWP each path is uploaded by
            // SendMessage before sending, and other item types are skipped.
            MessagingCenter.Subscribe<object, ObservableCollection<object>>(this, "SelectedPhotos", async (sender, selectedPhotos) =>
            {
                foreach (object selectedPhoto in selectedPhotos)
                {
                    Photo photo = selectedPhoto as Photo;
                    if (photo != null)
                    {
                        // A failure on one photo clears IsBusy and shows an alert, and the loop
                        // then continues with the next photo.
                        try
                        {
                            await SendMessage(photo.Path);
                        }
                        catch (Exception exception)
                        {
                            IsBusy = false;
                            await ShowPopup("Alert", exception.Message, "Ok");
                        }
                    }
                }
            });

            // Presence events change IsOnline only when their agent id matches the open Chat or
            // the newMember being messaged.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserJoinedArgs>(this, "OnlineStatus", (sender, args) =>
            {
                if (args != null)
                {
                    if (Chat?.Id == args.AgentId || newMember?.Id == args.AgentId)
                    {
                        IsOnline = args.IsOnline;
                    }
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, PrivateChatMessageArgs>(this, "UpdateChatMessage", (sender, args) =>
            {
                if (args != null)
                {
                    // Accepts only messages sent by someone else to the local agent; echoes of the
                    // local agent's own sends are ignored.
                    if (TorrerioData.AgentId != args.UserId && TorrerioData.AgentId == args.RecipientId)
                    {
                        // The screen takes the message when it has neither Chat nor newMember, or
                        // when the sender is that Chat or that newMember.
                        if (Chat == null && newMember == null
                        || (Chat != null && Chat.Id == args.UserId)
                        || newMember != null && (newMember?.Id == args.UserId))
                        {
                            // Derives the other participant: the sender of the first record not
                            // sent by the local agent, else the recipient of the first record not
                            // addressed to the local agent, else whichever of sender or recipient
                            // of the first record is not the local agent.
                            Guid? senderId = PrivateChatMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender?.Id
                              ?? PrivateChatMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient?.Id
                              ?? PrivateChatMessages?.Select(s => s.SenderId != TorrerioData.AgentId ? s.SenderId : s.RecipientId).FirstOrDefault();
                            // With history the message must come from the derived participant;
                            // without history it must come from newMember, otherwise from Chat.
                            // For example, with a Chat whose Id is X and no records, only
                            // args.UserId equal to X is shown.
                            if ((PrivateChatMessages != null && PrivateChatMessages.Any() ? senderId : newMember != null ? newMember?.Id : Chat?.Id) == args.UserId)
                            {
                                // Only Content, TimeStamp and SenderId are filled, so
                                // UpdateMessages renders this record as coming from the other side
                                // with a blank Author.
                                PrivateChatMessages.Add(new PrivateChatMessage()
                                {
                                    Content = args.MessageContent,
                                    TimeStamp = args.TimeStamp,
                                    SenderId = args.UserId,
                                });

                                // Set unread chat message count as 0
                                if (Chat != null)
                                {
                                    // The conversation is open, so the unread badge on the Chat
                                    // object is reset locally, as the string "0", before the
                                    // server is told.
                                    Chat.UnReadMessageCount = "0";
                                }

                                // Order matters: the record is appended first because
                                // UpdateMessages renders the last record, and the two server
                                // updates then derive the participant from the same collection.
                                UpdateMessages();
                                UpdateUnreadChatMessageCount();
                                UpdateSeenNotification();
                            }
                        }
                    }
                }
            });

            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", (sender, args) =>
            {
                if (args != null && SenderAuthor != null)
                {
                    if (Chat?.Id == args.AgentId || newMember?.Id == args.AgentId)
                    {
                        // Only SenderAuthor's avatar changes; chat items already in Messages keep
                        // the Author instances they were created with.
                        SenderAuthor.Avatar = args.ProfileImagePath;
                    }
                }
            });
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the back button command.
        /// </summary>
        /// <value>The back button command.</value>
        public DelegateCommand BackButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets the call command.
        /// </summary>
        /// <value>The call command.</value>
        public ICommand CallCommand { get; set; }

        /// <summary>
        /// Gets or sets the attachment command.
        /// </summary>
        /// <value>The attachment command.</value>
        public DelegateCommand AttachmentCommand { get; set; }

        /// <summary>
        /// Gets or sets the camera command.
        /// </summary>
        /// <value>The camera command.</value>
        public DelegateCommand CameraCommand { get; set; }

        /// <summary>
        /// Gets or sets the send command.
        /// </summary>
        /// <value>The send command.</value>
        public ICommand SendCommand { get; set; }

        /// <summary>
        /// Gets or sets the view profile command.
        /// </summary>
        /// <value>The view profile command.</value>
        public DelegateCommand ViewProfileCommand { get; set; }

        /// <summary>
        /// Gets or sets the load more chat messages command.
        /// </summary>
        /// <value>The load more chat messages command.</value>
        public ICommand LoadMoreChatMessagesCommand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is load more chat messages.
        /// </summary>
        /// <value><c>true</c> if this instance is load more chat messages; otherwise, <c>false</c>.</value>
        public bool IsLoadMoreChatMessages
        {
            get
            {
                return isLoadMoreChatMessages;
            }

            set
            {
                isLoadMoreChatMessages = value;
                OnPropertyChanged(nameof(IsLoadMoreChatMessages));
            }
        }

        /// <summary>
        /// Gets or sets the behavior.
        /// </summary>
        /// <value>The behavior.</value>
        public LoadMoreOption LoadMoreBehavior
        {
            get
            {
                return loadMoreBehavior;
            }

            set
            {
                loadMoreBehavior = value;
                OnPropertyChanged(nameof(LoadMoreBehavior));
            }
        }

        /// <summary>
        /// Gets or sets the current user.
        /// </summary>
        /// <value>The current user.</value>
        public Author CurrentUser
        {
            get
            {
                return currentUser;
            }

            set
            {
                currentUser = value;
                OnPropertyChanged(nameof(CurrentUser));
            }
        }

        /// <summary>
        /// Gets or sets the messages.
        /// </summary>
        /// <value>The messages.</value>
        public ObservableCollection<object> Messages
        {
            get
            {
                return messages;
            }

            set
            {
                messages = value;
                OnPropertyChanged(nameof(Messages));
            }
        }

        /// <summary>
        /// Gets or sets the chat message.
        /// </summary>
        /// <value>The chat message.</value>
        public string ChatMessage
        {
            get
            {
                return chatMessage;
            }

            set
            {
                chatMessage = value;

                // Send is enabled only when the text holds at least one non-whitespace character;
                // for example "   " disables it and " hi" enables it.
                if (!string.IsNullOrEmpty(chatMessage) && !string.IsNullOrWhiteSpace(chatMessage))
                {
                    IsSendButtonEnabled = true;
                }
                else
                {
                    IsSendButtonEnabled = false;
                }

                OnPropertyChanged(nameof(ChatMessage));
            }
        }

        /// <summary>
        /// Gets or sets the sender author.
        /// </summary>
        /// <value>The sender author.</value>
        public Author SenderAuthor
        {
            get
            {
                return senderAuthor;
            }

            set
            {
                senderAuthor = value;
                OnPropertyChanged(nameof(SenderAuthor));
            }
        }

        /// <summary>
        /// Gets or sets the private chat message.
        /// </summary>
        /// <value>The private chat message.</value>
        public ObservableCollection<PrivateChatMessage> PrivateChatMessages
        {
            get
            {
                return privateChatMessages;
            }

            set
            {
                privateChatMessages = value;
                OnPropertyChanged(nameof(PrivateChatMessages));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is online.
        /// </summary>
        /// <value><c>true</c> if this instance is online; otherwise, <c>false</c>.</value>
        public bool IsOnline
        {
            get
            {
                return isOnline;
            }

            set
            {
                isOnline = value;
                OnPropertyChanged(nameof(IsOnline));
            }
        }

        /// <summary>
        /// Gets or sets the is chat.
        /// </summary>
        /// <value>The is chat.</value>
        public ChatModel Chat
        {
            get
            {
                return chat;
            }

            set
            {
                chat = value;
                OnPropertyChanged(nameof(Chat));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is send button enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is send button enabled; otherwise, <c>false</c>.</value>
        public bool IsSendButtonEnabled
        {
            get
            {
                return isSendButtonEnabled;
            }

            set
            {
                // Raising ChangeCanExecute makes bound controls query CanExecuteSendButton again;
                // the cast relies on the constructor creating SendCommand as a Xamarin.Forms
                // Command.
                isSendButtonEnabled = value;
                ((Command)SendCommand).ChangeCanExecute();
                OnPropertyChanged(nameof(IsSendButtonEnabled));
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// The pop up view command.
        /// </summary>
        /// <param name="obj">Object.</param>
        private async void PopupView(object obj)
        {
            // While IsBusy is set, for example during an image upload, leaving asks for
            // confirmation first, and declining keeps the page open.
            if (IsBusy)
            {
                bool acceptMessage = await Application.Current.MainPage.DisplayAlert(AppResource.AlertText,
                    AppResource.ImageUploadingAndConfirmationForExitMessage,
                    AppResource.AcceptButtonText, AppResource.CancelButtonText);
                if (acceptMessage)
                {
                    await Navigation.PopAsync();
                }
            }
            else
            {
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Determines whether this instance can execute send button.
        /// </summary>
        /// <returns>The <see cref="T:System.Func`2"/>.</returns>
        private Func<object, bool> CanExecuteSendButton()
        {
            // A closure rather than a stored value, so each query sees the current
            // IsSendButtonEnabled instead of the value at construction.
            return (obj) =>
            {
                return IsSendButtonEnabled;
            };
        }

        /// <summary>
        /// Gets the private message from db and generate it.
        /// </summary>
        /// <param name="recipientId">Recipient identifier.</param>
        private void GetandGeneratePrivateMessages(Guid? recipientId)
        {
            // Queued on the main thread because the fetched data replaces bound collections; this
            // method returns before the fetch finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (recipientId != null)
                {
                    // On the first load skip is 0 and take is TorrerioData.LoadItemCount.
                    // GetPrivateChatMessage returns null when the fetch fails, and
                    // GenerateMessages then treats the screen as having no history.
                    ObservableCollection<PrivateChatMessage> privateChatMessages = await GetPrivateChatMessage(TorrerioData.AgentId, recipientId.Value);
                    PrivateChatMessages = privateChatMessages;
                }

                // Rendering comes before the two server updates, and both updates need either
                // records in PrivateChatMessages or a newMember to know whom to address.
                GenerateMessages();
                UpdateUnreadChatMessageCount();
                UpdateSeenNotification();
            });
        }

        /// <summary>
        /// Gets the chat messages of selected agent or officers.
        /// </summary>
        /// <param name="selectedOfficers">Selected officers.</param>
        /// <param name="selectedAgent">Selected agent.</param>
        private void GetChatMessages(ObservableCollection<object> selectedOfficers = null, Agent selectedAgent = null)
        {
            // Each Agent in the list overwrites SenderAuthor and newMember, so after the loop they
            // describe the last Agent, while one history fetch is queued per Agent.
            if (selectedOfficers != null)
            {
                foreach (object obj in selectedOfficers)
                {
                    Agent member = obj as Agent;
                    if (member != null)
                    {
                        SenderAuthor = new Author
                        {
                            Name = member.Name,
                            Avatar = member.ProfileImageUri,
                        };

                        newMember = member;

                        // Each queued fetch replaces PrivateChatMessages with its result and
                        // appends the rendered items to Messages.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            IsBusy = true;
                            ObservableCollection<PrivateChatMessage> privateChatMessages = await GetPrivateChatMessage(TorrerioData.AgentId, member.Id);
                            PrivateChatMessages = privateChatMessages;
                            GenerateMessages();
                            IsBusy = false;
                        });
                    }
                }
            }
            else if (selectedAgent != null)
            {
                SenderAuthor = new Author
                {
                    Name = selectedAgent.Name,
                    Avatar = selectedAgent.ProfileImageUri
                };

                // when sending first message 
                newMember = selectedAgent;
                // Same pattern for a single agent. newMember stays set until a send succeeds,
                // which lets SendMessage address a first message when there is no history yet.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = true;
                    ObservableCollection<PrivateChatMessage> privateChatMessages = await GetPrivateChatMessage(TorrerioData.AgentId, selectedAgent.Id);
                    PrivateChatMessages = privateChatMessages;
                    GenerateMessages();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Generates the messages.
        /// </summary>
        private async void GenerateMessages()
        {
            try
            {
                IsBusy = true;
                // The other participant is the sender of the first record the local agent did not
                // send, else the recipient of the first record not addressed to the local agent.
                Agent sender = PrivateChatMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender
                ?? PrivateChatMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient;

                // With history, presence comes from that participant's Agent record; without
                // history, from newMember, and false when that is null too.
                IsOnline = PrivateChatMessages != null && PrivateChatMessages.Any() ? sender.IsOnline : newMember?.IsOnline ?? false;

                if (PrivateChatMessages != null && PrivateChatMessages.Any())
                {
                    // Rebuilt from first and last name, which replaces the Name taken from
                    // Agent.Name in GetChatMessages.
                    SenderAuthor = new Author
                    {
                        Name = sender.FirstName + " " + sender.LastName,
                        Avatar = sender.ProfileImageUri,
                    };

                    // Records are walked in collection order and appended, so Messages follows the
                    // server's order. The local agent's records use CurrentUser as author; the
                    // others get a new Author with the participant's name and avatar.
                    foreach (PrivateChatMessage message in PrivateChatMessages)
                    {
                        // Content that parses as an absolute URI is shown as an image; anything
                        // else, such as "hello", becomes a text item.
                        bool isUrl = Uri.TryCreate(message.Content, UriKind.Absolute, out _);

                        if (message.SenderId == TorrerioData.AgentId)
                        {
                            // Stored timestamps are converted from UTC to local time for display.
                            DateTime? time = TimeConversion.UTCtimetoLocal(message.TimeStamp);
                            if (isUrl)
                            {
                                // Content without "?sv=" gets the string from
                                // KeyVaultManager.GetFileAccessSignature appended, and the record
                                // itself is changed, so a later pass over the same record leaves
                                // it as it is.
                                message.Content = !message.Content.Contains("?sv=") ? message.Content + KeyVaultManager.GetFileAccessSignature(message.Content, false) : message.Content;

                                Messages.Add(new ImageMessage()
                                {
                                    Source = message.Content,
                                    Author = CurrentUser,
                                    DateTime = time.Value
                                });
                            }
                            else
                            {
                                Messages.Add(new TextMessage()
                                {
                                    Author = CurrentUser,
                                    Text = message.Content,
                                    DateTime = time.Value,
                                });
                            }
                        }
                        else
                        {
                            DateTime? time = TimeConversion.UTCtimetoLocal(message.TimeStamp);
                            if (isUrl)
                            {
                                message.Content = !message.Content.Contains("?sv=") ? message.Content + KeyVaultManager.GetFileAccessSignature(message.Content, false) : message.Content;

                                Messages.Add(new ImageMessage()
                                {
                                    Source = message.Content,
                                    Author = new Author
                                    {
                                        Name = sender.FirstName + " " + sender.LastName,
                                        Avatar = sender.ProfileImageUri,
                                    },
                                    DateTime = time.Value
                                });
                            }
                            else
                            {
                                Messages.Add(new TextMessage()
                                {
                                    Author = new Author
                                    {
                                        Name = sender.FirstName + " " + sender.LastName,
                                        Avatar = sender.ProfileImageUri,
                                    },
                                    Text = message.Content,
                                    DateTime = time.Value,
                                });
                            }
                        }
                    }

                    // skip counts the records rendered so far and is the offset for the next page
                    // in LoadMoreChatMessages; for example a first page of 20 records sets it to
                    // 20.
                    skip += PrivateChatMessages.Count;
                }

                IsBusy = false;

                // The id for ClearNotification prefers the derived participant, then newMember,
                // then Chat; nothing is sent when none of them is known.
                if (sender != null || newMember != null || Chat != null)
                {
                    Guid id = sender != null ? sender.Id : (newMember != null ? newMember.Id : Chat.Id);
                    // The notification type name and the participant id travel as strings, so any
                    // subscriber can clear matching notifications without a reference to this
                    // class.
                    MessagingCenter.Send<object, string[]>(this, "ClearNotification", new[] { NotificationType.ChatMessage.ToString(), id.ToString() });
                }
            }
            catch (Exception exception)
            {
                IsBusy = false;
                await ShowPopup("Alert", exception.Message, "Ok");
            }
        }

        /// <summary>
        /// Updates the messages.
        /// </summary>
        private async void UpdateMessages()
        {
            try
            {
                IsBusy = true;
                // Renders only the last record, so callers must append the new record to
                // PrivateChatMessages before calling this.
                if (PrivateChatMessages != null && PrivateChatMessages.Any())
                {
                    PrivateChatMessage message = PrivateChatMessages.LastOrDefault();
                    if (message != null)
                    {
                        // Items added here carry DateTime.Now as their display time, not the
                        // record's TimeStamp.
                        if (message.SenderId == TorrerioData.AgentId)
                        {
                            bool isUrl = Uri.TryCreate(message.Content, UriKind.Absolute, out _);
                            if (isUrl)
                            {
                                // Same signature handling as GenerateMessages, so the stored
                                // record also ends up with the appended string.
                                message.Content = !message.Content.Contains("?sv=") ? message.Content + KeyVaultManager.GetFileAccessSignature(message.Content, false) : message.Content;

                                Messages.Add(new ImageMessage()
                                {
                                    Source = message.Content,
                                    Author = CurrentUser,
                                    DateTime = DateTime.Now
                                });
                            }
                            else
                            {
                                Messages.Add(new TextMessage()
                                {
                                    Author = CurrentUser,
                                    Text = message.Content,
                                    DateTime = DateTime.Now,
                                });
                            }
                        }
                        else
                        {
                            bool isUrl = Uri.TryCreate(message.Content, UriKind.Absolute, out _);
                            if (isUrl)
                            {
                                message.Content = !message.Content.Contains("?sv=") ? message.Content + KeyVaultManager.GetFileAccessSignature(message.Content, false) : message.Content;

                                // Items from the other side get a blank Author here, unlike
                                // GenerateMessages, which uses the participant's name and avatar.
                                Messages.Add(new ImageMessage()
                                {
                                    Source = message.Content,
                                    Author = new Author(),
                                    DateTime = DateTime.Now
                                });
                            }
                            else
                            {
                                Messages.Add(new TextMessage()
                                {
                                    Author = new Author(),
                                    Text = message.Content,
                                    DateTime = DateTime.Now,
                                });
                            }
                        }
                    }
                }

                IsBusy = false;
            }
            catch (Exception exception)
            {
                IsBusy = false;
                await ShowPopup("Alert", exception.Message, "Ok");
            }
        }

        /// <summary>
        /// Updates the unread chat message count.
        /// </summary>
        private async void UpdateUnreadChatMessageCount()
        {
            try
            {
                // Skipped when there is neither history nor newMember, because no participant id
                // could be derived.
                if ((PrivateChatMessages != null && PrivateChatMessages.Any()) || newMember != null)
                {
                    Guid? senderId = PrivateChatMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender?.Id
                       ?? PrivateChatMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient?.Id;

                    // The derived participant wins when it is found; otherwise newMember.Id is
                    // used.
                    Guid chatID = PrivateChatMessages != null && PrivateChatMessages.Any() && senderId != null ? senderId.Value : newMember.Id;
                    // The client is resolved from Bootstrap.container on each call rather than
                    // held in a field.
                    var result = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms)
                        .UpdateUnreadChatMessageCountAsync(TorrerioData.AgentId, chatID, TorrerioData.AuthToken, cancelToken.Token);

                    // A reported failure shows the server's message unless cancelToken has been
                    // cancelled.
                    if (!result.Success && !cancelToken.IsCancellationRequested)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                }
            }
            catch (Exception exception)
            {
                await ShowPopup("Alert", exception.Message, "Ok");
            }
        }

        /// <summary>
        /// Updates the seen notification.
        /// </summary>
        private async void UpdateSeenNotification()
        {
            try
            {
                if ((PrivateChatMessages != null && PrivateChatMessages.Any()) || newMember != null)
                {
                    Guid? senderId = PrivateChatMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender?.Id
                        ?? PrivateChatMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient?.Id;

                    Guid chatID = PrivateChatMessages != null && PrivateChatMessages.Any() && senderId != null ? senderId.Value : newMember.Id;
                    // Tells the server that chat-message notifications between the local agent and
                    // this participant have been seen.
                    var notificationInfo = new Notification
                    {
                        AgentId = TorrerioData.AgentId,
                        RecipientId = chatID,
                        NotificationType = NotificationType.ChatMessage
                    };

                    var result = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms)
                        .UpdateSeenNotifcationForCurrentUser(notificationInfo, TorrerioData.AuthToken, cancelToken.Token);

                    if (!result.Success && !cancelToken.IsCancellationRequested)
                    {
                        await ShowPopup("Alert", result.Message, "Ok");
                    }
                }
            }
            catch (Exception exception)
            {
                await ShowPopup("Alert", exception.Message, "Ok");
            }
        }

        /// <summary>
        /// Gets the private chat message.
        /// </summary>
        /// <returns>The private chat message.</returns>
        /// <param name="senderId">Sender identifier.</param>
        /// <param name="participantId">Participant identifier.</param>
        private async Task<ObservableCollection<PrivateChatMessage>> GetPrivateChatMessage(Guid senderId, Guid participantId)
        {
            try
            {
                IsBusy = true;
                // Paged with the shared skip and take fields, so which page comes back depends on
                // earlier loads.
                ApiResult<List<PrivateChatMessage>> result = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms)
                    .GetPrivateChatMessageAsync(senderId, participantId, TorrerioData.AuthToken, cancelToken.Token, skip, take);

                // Success wraps the returned list in a new collection; every other path reaches
                // the null return at the end, and callers assign that null to PrivateChatMessages.
                if (result != null && result.Success)
                {
                    return new ObservableCollection<PrivateChatMessage>(result.Data);
                }

                if (!result.Success && !cancelToken.IsCancellationRequested)
                {
                    await ShowPopup("Alert", result.Message, "Ok");
                }

                IsBusy = false;
            }
            catch (Exception exception)
            {
                IsBusy = false;
                await ShowPopup("Alert", exception.Message, "Ok");
            }

            return null;
        }

        /// <summary>
        /// Loads the more chat messages.
        /// </summary>
        /// <returns>The more chat messages.</returns>
        public async Task LoadMoreChatMessages()
        {
            try
            {
                // Drives the list's loading indicator while the older page is fetched.
                IsLoadMoreChatMessages = true;
                Guid? recipientId = PrivateChatMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender?.Id
                    ?? PrivateChatMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient?.Id;

                // Nothing is fetched when neither a participant nor newMember is known.
                if (recipientId != null || newMember != null)
                {
                    // take is recomputed from skip before each request; for example with skip 20
                    // and LoadItemCount 20 the request passes skip 20 and take 40.
                    take = skip + TorrerioData.LoadItemCount;
                    // When both are known, newMember wins over the participant derived from
                    // history.
                    ApiResult<List<PrivateChatMessage>> result = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms)
                        .GetPrivateChatMessageAsync(TorrerioData.AgentId, newMember != null ? newMember.Id : recipientId.Value, TorrerioData.AuthToken, cancelToken.Token, skip, take);

                    if (result != null && result.Success && result.Data != null)
                    {
                        IsLoadMoreChatMessages = false;
                        // Add history with its time stamp.
                        foreach (PrivateChatMessage message in result.Data.OrderByDescending(x => x.TimeStamp))
                        {
                            // Records whose Id is already present are skipped, so overlapping
                            // pages do not duplicate messages.
                            if (!PrivateChatMessages.Any(s => s.Id == message.Id))
                            {
                                // The raw record and its display item are both inserted at index
                                // 0, keeping the two collections aligned at the top.
                                PrivateChatMessages.Insert(0, message);
                                DateTime? time = TimeConversion.UTCtimetoLocal(message.TimeStamp);
                                bool isUrl = Uri.TryCreate(message.Content, UriKind.Absolute, out _);

                                if (message.SenderId == TorrerioData.AgentId)
                                {
                                    if (isUrl)
                                    {
                                        message.Content = !message.Content.Contains("?sv=") ? message.Content + KeyVaultManager.GetFileAccessSignature(message.Content, false) : message.Content;

                                        Messages.Insert(0, new ImageMessage()
                                        {
                                            Source = message.Content,
                                            Author = CurrentUser,
                                            DateTime = time.Value,
                                        });
                                    }
                                    else
                                    {
                                        Messages.Insert(0, new TextMessage()
                                        {
                                            Author = CurrentUser,
                                            Text = message.Content,
                                            DateTime = time.Value,
                                        });
                                    }
                                }
                                else
                                {
                                    if (isUrl)
                                    {
                                        message.Content = !message.Content.Contains("?sv=") ? message.Content + KeyVaultManager.GetFileAccessSignature(message.Content, false) : message.Content;

                                        // Older items from the other side use a blank Author, as
                                        // UpdateMessages does.
                                        Messages.Insert(0, new ImageMessage()
                                        {
                                            Source = message.Content,
                                            Author = new Author(),
                                            DateTime = time.Value,
                                        });
                                    }
                                    else
                                    {
                                        Messages.Insert(0, new TextMessage()
                                        {
                                            Author = new Author(),
                                            Text = message.Content,
                                            DateTime = time.Value,
                                        });
                                    }
                                }
                            }
                        }

                        // skip grows by one page size whatever number of records came back.
                        skip += TorrerioData.LoadItemCount;
                        // An empty page sets LoadMoreBehavior to None so the list stops asking for
                        // more.
                        if (result.Data == null || !result.Data.Any())
                        {
                            LoadMoreBehavior = LoadMoreOption.None;
                        }
                    }
                    else if (!result.Success)
                    {
                        IsLoadMoreChatMessages = false;
                        if (!cancelToken.IsCancellationRequested)
                        {
                            await ShowPopup("Alert", result.Message, "Ok");
                        }
                    }

                    // Cleared again so the indicator stops on every path that made a request.
                    IsLoadMoreChatMessages = false;
                }
            }
            catch (Exception exception)
            {
                await ShowPopup("Alert", exception.Message, "Ok");
            }
        }

        /// <summary>
        /// The send button clicked.
        /// </summary>
        /// <param name="textMessage">Message.</param>
        private async void SendButtonClicked(object textMessage)
        {
            // canSendMessage blocks a second send while one is in flight; the finally block sets
            // it back, together with canAddAttachment, which the UWP attachment path cleared.
            if (canSendMessage)
            {
                canSendMessage = false;
                try
                {
                    await SendMessage(textMessage);
                }
                catch (Exception exception)
                {
                    await ShowPopup("Alert", exception.Message, "Ok");
                }
                finally
                {
                    canSendMessage = true;
                    canAddAttachment = true;
                }
            }
        }

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <returns>The message.</returns>
        /// <param name="textMessage">Message.</param>
        private async Task SendMessage(object textMessage)
        {
            IsBusy = true;
            // The argument counts as typed text only when it equals the current ChatMessage;
            // anything else is a file path or an uploaded URL.
            bool isTypedText = textMessage.Equals(ChatMessage);
            // Elsewhere a non-text argument is a local file path and is uploaded first; on UWP,
            // PickImage has already uploaded the file and passes its URL.
            if (!isTypedText && Device.RuntimePlatform != Device.UWP)
            {
                string blobUrl = await UploadFileInAzure(new AzureOperationHelper() { srcPath = textMessage as string }, false);
                if (blobUrl == null)
                {
                    IsBusy = false;
                    await ShowPopup("Alert", AppResource.AzureImageUploadErrorMessage, "Ok");
                    return;
                }

                // From here on, textMessage holds the URL of the uploaded file.
                textMessage = blobUrl;
            }

            // To avoid adding blob url in chat message while upload attachment.
            if (!string.IsNullOrWhiteSpace(ChatMessage) && textMessage.Equals(ChatMessage))
            {
                // Typed text is shown at once, trimmed, before the server replies; image items are
                // added only after a successful send below.
                Messages.Add(new TextMessage()
                {
                    Author = CurrentUser,
                    Text = ChatMessage.Trim(),
                    DateTime = DateTime.Now,
                });
            }

            // Same derivation of the other participant as in the incoming-message subscription.
            Guid? recipientId = PrivateChatMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender?.Id
                       ?? PrivateChatMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient?.Id
                       ?? PrivateChatMessages?.Select(s => s.SenderId != TorrerioData.AgentId ? s.SenderId : s.RecipientId).FirstOrDefault();

            // With history the derived id is used; otherwise newMember must be set, as it is when
            // the screen was opened for a chosen agent.
            Guid chatID = PrivateChatMessages != null && PrivateChatMessages.Any() ? recipientId.Value : newMember.Id;
            // Content is the trimmed typed text or the URL string of an attachment; IncidentId
            // comes from TorrerioData.
            var privateChatMessage = new PrivateChatMessageArgs
            {
                MessageContent = (!string.IsNullOrWhiteSpace(ChatMessage) && textMessage.Equals(ChatMessage)) ? ChatMessage.Trim() : textMessage as string,
                RecipientId = chatID,
                UserId = TorrerioData.AgentId,
                IncidentId = TorrerioData.IncidentId,
            };

            // while sending message set message box as empty.
            if (isTypedText)
            {
                // Clearing the box before the request also disables send through the ChatMessage
                // setter.
                ChatMessage = string.Empty;
            }

            var result = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms)
                .SendPrivateChatMessageAsync(privateChatMessage, TorrerioData.AuthToken, cancelToken.Token);

            if (result != null && result.Success && result.Data != null)
            {
                // Only URL content is rendered from the reply, because typed text was already
                // added before the request.
                bool isUrl = Uri.TryCreate(result.Data.Content, UriKind.Absolute, out _);

                if (isUrl)
                { 
                    // The signature string is appended to the returned content, and that same
                    // record is then stored in PrivateChatMessages.
                    result.Data.Content = result.Data.Content + KeyVaultManager.GetFileAccessSignature(result.Data.Content, false);
                    Messages.Add(new ImageMessage()
                    {
                        Source = result.Data.Content,
                        Author = CurrentUser,
                        DateTime = DateTime.Now,
                    });
                }

                // Appending the returned record gives later sends and server updates a record to
                // derive the participant from.
                PrivateChatMessages.Add(result.Data);

                // A send into an existing conversation asks listeners to refresh recent chats; a
                // first message to newMember sends the whole collection so a new recent-chat entry
                // can be built from it.
                if (newMember == null)
                {
                    MessagingCenter.Send(this, "UpdateRecentChatMessage", true);
                }
                else
                {
                    MessagingCenter.Send(this, "AddRecentChatMessage", this.PrivateChatMessages);
                }

                if (isTypedText)
                {
                    ChatMessage = string.Empty;
                }
                // After the first successful send, later sends use the id derived from
                // PrivateChatMessages instead of newMember.
                newMember = null;
                IsBusy = false;
            }
            else if (result.Success && result.Data == null)
            {
                // The server reported success but returned no record, so the user is asked to try
                // again.
                IsBusy = false;
                await ShowPopup("Alert", AppResource.TryAgainMessage, "Ok");
            }
            else if (!result.Success)
            {
                IsBusy = false;
                // A failure shows the server's message unless cancelToken has been cancelled.
                if (!cancelToken.IsCancellationRequested)
                {
                    await ShowPopup("Alert", result.Message, "Ok");
                }
            }
        }

        /// <summary>
        /// Calls the async.
        /// </summary>
        /// <param name="obj">Object.</param>
        private async void MakeCall(object obj)
        {
            try
            {
                // Calls are refused with an alert when the CanPlacePhoneCallViaDirectory flag is
                // false.
                if (!Permissions.CanPlacePhoneCallViaDirectory)
                {
                    await ShowPopup("Alert", AppResource.CallNoAccessMessage, "Ok");
                    return;
                }

                Agent sender = PrivateChatMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender
                                ?? PrivateChatMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient;

                // The participant from history is preferred, then newMember; a number must be
                // longer than one character to be dialled.
                if (sender != null && !string.IsNullOrEmpty(sender.CellPhone) && sender.CellPhone.Length > 1)
                {
                    // Xamarin.Essentials PhoneDialer hands the number to the device dialer; an
                    // exception from it ends in the invalid-number alert below.
                    PhoneDialer.Open(sender.CellPhone);
                }
                else if (newMember != null && !string.IsNullOrEmpty(newMember.CellPhone) && newMember.CellPhone.Length > 1)
                {
                    PhoneDialer.Open(newMember.CellPhone);
                }
                else
                {
                    await ShowPopup("Alert", AppResource.NumberNotRegisteredMessage, "Ok");
                }
            }
            catch (Exception)
            {
                await ShowPopup("Alert", AppResource.UserRegisteredNumberInValidMessage, "Ok");
            }
        }

        /// <summary>
        /// Adds the attachment.
        /// </summary>
        /// <param name="obj">Object.</param>
        private async void AddAttachment(object obj)
        {
            // Other platforms open a picker page through MessagingCenter, and its choice comes
            // back through the "SelectedPhotos" subscription; UWP opens a file picker directly.
            if (Device.RuntimePlatform != Device.UWP)
            {
                MessagingCenter.Send<object, bool>(this, "OpenPhotoPickerPage", true);
            }
            else if (Device.RuntimePlatform == Device.UWP && canAddAttachment)
            {
                // Cleared here and set back to true in the finally block of SendButtonClicked, so
                // a second pick waits until the previous file has been sent.
                canAddAttachment = false;
                string[] fileTypes = null;

                // Only .jpg and .png files can be picked.
                fileTypes = new[] { ".jpg", ".png" };

                await PickImage(fileTypes);
            }
        }

        /// <summary>
        /// Picks the image with file picker in windows.
        /// </summary>
        /// <param name="fileTypes">File types.</param>
        /// <returns>The image.</returns>
        private async Task PickImage(string[] fileTypes)
        {
            FileData file = await CrossFilePicker.Current.PickFile(fileTypes);
            if (file != null)
            {
                IsBusy = true;
                string srcPath = file.FilePath;
                // On UWP the file's bytes are passed to the upload helper together with its path.
                byte[] data = file.DataArray;

                string blobUrl = await UploadFileInAzure(new AzureOperationHelper() { srcPath = srcPath, data = data }, false);
                if (blobUrl == null)
                {
                    IsBusy = false;
                    await ShowPopup("Alert", AppResource.AzureImageUploadErrorMessage, "Ok");
                    return;
                }

                // SendButtonClicked is async void, so the next line runs once the send reaches its
                // first await rather than when it finishes.
                SendButtonClicked(blobUrl);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens the camera.
        /// </summary>
        /// <param name="obj">Object.</param>
        private async void OpenCamera(object obj)
        {
            bool hasCameraPermission;

            // On Android a platform service from DependencyService checks, and if needed requests,
            // read access to images and video; elsewhere storage and camera permissions are both
            // required.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                IReadImagesVideoPermission readImagesVideo = DependencyService.Get<IReadImagesVideoPermission>();

                var status = await readImagesVideo.CheckStatusAsync();

                if (status != Xamarin.Essentials.PermissionStatus.Granted)
                {
                    status = await readImagesVideo.RequestAsync();
                }

                hasCameraPermission = status == Xamarin.Essentials.PermissionStatus.Granted;
            }
            else
            {
                var storageStatus = await RequestandCheckPermission(Permission.Storage, false);
                var cameraStatus = await RequestandCheckPermission(Permission.Camera, false);
                hasCameraPermission = cameraStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted && storageStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted;
            }

            if (hasCameraPermission)
            {
                // Android phones open a separate camera page, with this view model sent as the
                // message argument; iOS devices and tablets use the CrossMedia camera.
                if (Device.RuntimePlatform == Device.Android && Device.Idiom == TargetIdiom.Phone)
                {
                    MessagingCenter.Send<object, object>(this, "OpenCameraPage", this);
                }
                else if (Device.RuntimePlatform == Device.iOS || Device.Idiom == TargetIdiom.Tablet)
                {
                    StoreCameraMediaOptions mediaOptions = new StoreCameraMediaOptions();

                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        mediaOptions.CompressionQuality = 1200;
                        mediaOptions.SaveToAlbum = false;
                    }

                    // Medium photo size applies to every device that reaches this branch.
                    mediaOptions.PhotoSize = PhotoSize.Medium;
                    MediaFile picture = await CrossMedia.Current.TakePhotoAsync(mediaOptions);

                    if (picture != null)
                    {
                        // The captured file's path is sent like a picked file and goes through
                        // SendMessage.
                        SendButtonClicked(picture.Path);
                    }
                }
            }
        }

        /// <summary> 
        /// Adds the captured image to chat.
        /// </summary>
        /// <param name="imageFilePath">Image file path.</param>
        public void AddCapturedImageToChat(string imageFilePath)
        {
            // Null or empty paths are ignored; anything else is sent like a picked photo.
            if (!string.IsNullOrEmpty(imageFilePath))
            {
                SendButtonClicked(imageFilePath);
            }
        }

        /// <summary>
        /// Navigates the to user profile.
        /// </summary>
        /// <param name="obj">Object.</param>
        private async void NavigateToUserProfile(object obj)
        {
            // The profile opens only when history yields an Agent; with only a newMember and no
            // records, nothing happens.
            if (PrivateChatMessages != null)
            {
                Agent officer = PrivateChatMessages.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender
                                ?? PrivateChatMessages.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient;

                if (officer != null)
                {
                    await Navigation.PushAsync(new OfficerProfilePage(officer));
                }
            }
        }

        #endregion
    }
}
