/*
 * Runs a one-to-one chat screen between the current agent (TorrerioData.AgentId) and one other
 * agent. It turns server PrivateMessage records into Syncfusion TextMessage and ImageMessage items
 * in Messages, which the view binds to. The constructor picks the other party from a selection
 * (GetMessages) or a recipient id (GetandGenerateMessages); each path queues a main-thread fetch
 * through GetPrivateMessage and then renders with GenerateMessages. MessagingCenter handlers add
 * incoming messages and avatar changes, SendMessage posts new text, and LoadMoreMessages puts
 * older pages at the top. The skip and take fields carry paging state across these calls. The
 * other party is taken again and again from PrivateMessages, falling back to newMember when there
 * are no messages.
 */
using GarviTec.Commands;
using GarviTec.Helper;
using Models.Brief;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Message;
using ZaltaTo.Captin.Models.Notifications;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Chat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using GarviTec.DependencyInjection;

namespace GarviTec.ViewModels.Communications
{
    /// <summary>
    /// View model for a private conversation; Preserve keeps all of its members when the Xamarin
    /// linker strips unused code, because bindings reach them by reflection.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class PrivateMessageViewModel : BaseViewModel
    {
        #region private fields

        /// <summary>
        /// Chat items bound to the view, in display order; holds TextMessage and ImageMessage
        /// objects side by side.
        /// </summary>
        private ObservableCollection<object> messages;
        /// <summary>
        /// Raw server records for the conversation. A failed fetch sets it to null, and the other
        /// party's identity is read from it.
        /// </summary>
        private ObservableCollection<PrivateMessage> privateMessages;
        /// <summary>
        /// One token source passed to every client call; once cancellation is requested, error
        /// popups are suppressed.
        /// </summary>
        private CancellationTokenSource cancelToken;
        /// <summary>
        /// Author given to every item this agent sent; the constructor sets it to an empty Author.
        /// </summary>
        private Author currentUser;
        private string messageText;
        /// <summary>
        /// Name and avatar of the other party, used as the author of that party's image messages.
        /// </summary>
        private Author senderAuthor;
        /// <summary>
        /// Agent chosen when the page opens from a selection. It is the target id while
        /// PrivateMessages is empty, and it is cleared after a successful send.
        /// </summary>
        public Agent newMember;
        private bool isSendButtonEnabled;
        private INavigation Navigation;
        /// <summary>
        /// Re-entry guard so a second tap cannot start another send while one is still awaiting the
        /// server; the finally block in SendMessage resets it.
        /// </summary>
        private bool canSendMessage = true;
        private LoadMoreOption loadMoreBehavior;
        private bool isLoadMoreMessages;
        /// <summary>
        /// Offset for the next page, advanced by GenerateMessages and LoadMoreMessages.
        /// </summary>
        private int skip;
        /// <summary>
        /// Page size passed to the client. It starts at LoadItemCount, and LoadMoreMessages widens
        /// it to skip + LoadItemCount.
        /// </summary>
        private int take = TorrerioData.LoadItemCount;
        #endregion

        #region ctor & overrides  

        /// <summary>
        /// Fetches are queued with Device.BeginInvokeOnMainThread, so they run after the
        /// constructor returns, once SendCommand and both subscriptions exist. When a selection is
        /// given, both GetMessages and GetandGenerateMessages run.
        /// </summary>
        public PrivateMessageViewModel(ObservableCollection<PrivateMessage> privateMessages, INavigation navigation, Guid? recipientId = null, ObservableCollection<object> selectedOfficers = null, Agent selectedAgent = null)
        {
            this.Navigation = navigation;
            this.PrivateMessages = privateMessages;
            this.cancelToken = new System.Threading.CancellationTokenSource();
            this.Messages = new ObservableCollection<object>();
            this.CurrentUser = new Author();

            // Sets SenderAuthor and newMember at once and queues a fetch for the selected agent.
            if (selectedOfficers != null || selectedAgent != null)
            {
                this.GetMessages(selectedOfficers, selectedAgent);
            }

            // Always runs. With no recipientId it renders the collection passed in and marks it
            // seen without fetching.
            this.GetandGenerateMessages(recipientId);
            
            this.BackButtonCommand = new DelegateCommand(this.PopupView);
            // CanExecuteSendButton supplies a delegate that reads IsSendButtonEnabled each time it
            // is queried, so the IsSendButtonEnabled setter only has to call ChangeCanExecute.
            this.SendCommand = new Command(this.SendMessage, this.CanExecuteSendButton());

            // Handles messages pushed by the client and adds only those written by this
            // conversation's other party to this agent.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, PrivateMessageArgs>(this, "UpdateMessage", (sender, args) =>
            {
                if (args != null)
                {
                    // Ignores the echo of messages this agent sent itself.
                    if (TorrerioData.AgentId != args.UserId)
                    {
                        // updates message if this application is the recipient
                        if (TorrerioData.AgentId == args.RecipientId)
                        {
                            // The other party is the sender of the first message not sent by this
                            // agent, or else the recipient of the first message not addressed to
                            // it.
                            Agent agent = this.PrivateMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender;
                            if (agent == null)
                            {
                                agent = this.PrivateMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient;
                            }

                            // adds message only if message if from recipient
                            if ((this.PrivateMessages != null && this.PrivateMessages.Any() && agent != null ? agent.Id : this.newMember?.Id) == args.UserId)
                            {
                                this.PrivateMessages = this.PrivateMessages ?? new ObservableCollection<PrivateMessage>();
                                // Only Content, TimeStamp and SenderId are copied from the push
                                // arguments.
                                this.PrivateMessages.Add(new PrivateMessage()
                                {
                                    Content = args.MessageContent,
                                    TimeStamp = args.TimeStamp,
                                    SenderId = args.UserId
                                });

                                // UpdateMessages renders only the last entry of PrivateMessages,
                                // which is the one just added.
                                this.UpdateMessages();
                                this.UpdateSeenNotification();
                            }
                        }
                    }
                }
            });

            // Handles profile changes pushed by the client and copies the new image path into
            // SenderAuthor when the changed agent is the other party, identified by the same rule
            // as above.
            MessagingCenter.Subscribe<CaptinClientXamarinForms, UserDetailsArgs>(this, "UpdateUser", (sender, args) =>
            {
                if (args != null && this.SenderAuthor != null)
                {
                    Agent agent = this.PrivateMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender;
                    if (agent is null)
                    {
                        agent = this.PrivateMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient;
                    }

                    if ((this.PrivateMessages != null && this.PrivateMessages.Any() && agent != null ? agent.Id : this.newMember?.Id) == args.AgentId)
                    {
                        this.SenderAuthor.Avatar = args.ProfileImagePath;
                    }
                }
            });
        }

        #endregion

        #region public properties  

        public DelegateCommand BackButtonCommand { get; set; }

        /// <summary>  
        /// Gets or sets Send Command  
        /// </summary>  
        public ICommand SendCommand { get; set; }

        /// <summary>
        /// Gets or sets LoadMoreMessages Command
        /// </summary>
        public ICommand LoadMoreMessagesCommand { get; set; }

        /// <summary>
        /// Gets or sets is IsLoadMoreMessages
        /// </summary>
        public bool IsLoadMoreMessages
        {
            get
            {
                return this.isLoadMoreMessages;
            }
            set
            {
                this.isLoadMoreMessages = value;
                this.OnPropertyChanged("IsLoadMoreMessages");
            }
        }

        /// <summary>
        /// Gets or sets LoadMore
        /// </summary>
        public LoadMoreOption LoadMoreBehavior
        {
            get
            {
                return this.loadMoreBehavior;
            }
            set
            {
                this.loadMoreBehavior = value;
                this.OnPropertyChanged("LoadMoreBehavior");
            }
        }

        /// <summary>  
        /// Gets or sets User Details  
        /// </summary>  
        public Author CurrentUser
        {
            get { return this.currentUser; }
            set
            {
                this.currentUser = value;
                this.OnPropertyChanged("CurrentUser");
            }
        }

        /// <summary>  
        /// Gets or sets Messages   
        /// </summary>  
        public ObservableCollection<object> Messages
        {
            get { return this.messages; }
            set
            {
                this.messages = value;
                this.OnPropertyChanged("Messages");
            }
        }

        /// <summary>  
        /// Gets or sets Message Text  
        /// </summary>  
        public string MessageText
        {
            get { return this.messageText; }
            set
            {
                this.messageText = value;
                // The button is enabled only when the text has at least one non-whitespace
                // character, so "   " disables it.
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrWhiteSpace(value))
                {
                    this.IsSendButtonEnabled = true;
                }
                else
                {
                    this.IsSendButtonEnabled = false;
                }

                this.OnPropertyChanged("MessageText");
            }
        }

        public Author SenderAuthor
        {
            get { return this.senderAuthor; }
            set
            {
                this.senderAuthor = value;
                this.OnPropertyChanged("SenderAuthor");
            }
        }

        public ObservableCollection<PrivateMessage> PrivateMessages
        {
            get { return this.privateMessages; }
            set
            {
                this.privateMessages = value;
                this.OnPropertyChanged("PrivateMessages");
            }
        }

        /// <summary>  
        /// Gets or sets enable button after text input  
        /// </summary>  
        public bool IsSendButtonEnabled
        {
            get { return this.isSendButtonEnabled; }
            set
            {
                this.isSendButtonEnabled = value;
                (this.SendCommand as Command).ChangeCanExecute();
                this.OnPropertyChanged("IsSendButtonEnabled");
            }
        }
        #endregion

        #region command methods  
        /// <summary>  
        /// pop up view   
        /// </summary>  
        private async void PopupView(object obj)
        {
            // Removes this chat page from the navigation stack.
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Method that determines when send button is enabled
        /// </summary>
        private Func<object, bool> CanExecuteSendButton()
        {
            // Returns a delegate rather than the current value, so each CanExecute query sees the
            // latest IsSendButtonEnabled.
            return obj => this.IsSendButtonEnabled;
        }
        #endregion

        #region main methods    
        /// <summary>
        /// Queued on the main thread. With a recipient id it replaces PrivateMessages with the
        /// fetched page (null on failure); it then renders and reports the conversation as seen.
        /// </summary>
        private void GetandGenerateMessages(Guid? recipientId)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (recipientId != null)
                {
                    var getMessages = await this.GetPrivateMessage(TorrerioData.AgentId, recipientId.Value);
                    this.PrivateMessages = getMessages;
                }

                this.GenerateMessages();
                this.UpdateSeenNotification();
            });
        }

        /// <summary>
        /// For each Agent in selectedOfficers, and skipping other item types, it sets SenderAuthor
        /// from Name and ProfileImageUri, stores newMember and queues a fetch and render. With
        /// several Agents the last one decides SenderAuthor and newMember, but every Agent queues
        /// its own fetch. selectedAgent is used only when selectedOfficers is null.
        /// </summary>
        private void GetMessages(ObservableCollection<object> selectedOfficers = null, Agent selectedAgent = null)
        {
            if (selectedOfficers != null)
            {
                foreach (var officer in selectedOfficers)
                {
                    if (officer is Agent member)
                    {
                        this.SenderAuthor = new Author
                        {
                            Name = member.Name,
                            Avatar = member.ProfileImageUri
                        };

                        this.newMember = member;
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            this.IsBusy = true;
                            var getMessages = await this.GetPrivateMessage(TorrerioData.AgentId, member.Id);
                            this.PrivateMessages = getMessages;
                            this.GenerateMessages();
                            this.IsBusy = false;
                        });
                    }
                }
            }
            else if (selectedAgent != null)
            {
                this.SenderAuthor = new Author
                {
                    Name = selectedAgent.Name,
                    Avatar = selectedAgent.ProfileImageUri
                };

                this.newMember = selectedAgent;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    this.IsBusy = true;
                    var getMessages = await this.GetPrivateMessage(TorrerioData.AgentId, selectedAgent.Id);
                    this.PrivateMessages = getMessages;
                    this.GenerateMessages();
                    this.IsBusy = false;
                });
            }
        }

        /// <summary>  
        /// Generate message details   
        /// </summary>  
        private async void GenerateMessages()
        {
            try
            {
                this.IsBusy = true;
                Agent agent;

                if (this.PrivateMessages != null && this.PrivateMessages.Any())
                {
                    agent = this.PrivateMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender;
                    if (agent == null)
                    {
                        agent = this.PrivateMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient;
                    }

                    // This name is built from FirstName and LastName, while GetMessages uses Name.
                    this.SenderAuthor = new Author
                    {
                        Name = agent.FirstName + " " + agent.LastName,
                        Avatar = agent.ProfileImageUri
                    };

                    // Each message adds one TextMessage followed by one ImageMessage per artifact,
                    // all with the same converted local timestamp. Text from the other party gets
                    // a fresh empty Author, while their images use SenderAuthor.
                    foreach (var message in this.PrivateMessages)
                    {
                        // UTCtimetoLocal returns a nullable value, and .Value is read below.
                        var timestamp = TimeConversion.UTCtimetoLocal(message.TimeStamp);
                        if (message.SenderId == TorrerioData.AgentId)
                        {
                            this.Messages.Add(new TextMessage()
                            {
                                Author = this.CurrentUser,
                                Text = message.Content,
                                DateTime = timestamp.Value,
                            });
                        }
                        else
                        {
                            this.Messages.Add(new TextMessage()
                            {
                                Author = new Author(),
                                Text = message.Content,
                                DateTime = timestamp.Value,
                            });
                        }

                        foreach (var item in message.DigitalArtifacts)
                        {
                            // The result of GetFileAccessSignature is appended only when the Uri
                            // does not already contain "?sv=", so a Uri that already has it is not
                            // suffixed a second time. The updated Uri is written back onto the
                            // artifact.
                            item.Uri = !item.Uri.Contains("?sv=") ? item.Uri + KeyVaultManager.GetFileAccessSignature(item.Uri, false) : item.Uri;
                            this.Messages.Add(new ImageMessage
                            {
                                Author = message.SenderId == TorrerioData.AgentId ? this.CurrentUser : this.SenderAuthor,
                                Source = item.Uri,
                                DateTime = timestamp.Value,


                            });
                        }
                    }

                    // Moves the offset forward by the number rendered. Example: a first page of 20
                    // gives skip 20, so the next load starts at offset 20.
                    this.skip += this.PrivateMessages.Count;
                }

                this.IsBusy = false;
                // The other party is derived again, falling back to newMember, so that
                // ClearNotification also fires for a new conversation that has no messages yet.
                agent = this.PrivateMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender;
                if (agent == null)
                {
                    agent = this.PrivateMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient;
                }

                if (agent != null || this.newMember != null)
                {
                    var id = agent != null ? agent.Id : this.newMember.Id;
                    // The payload is the enum name "PrivateMessage" and the other party's id as a
                    // string.
                    MessagingCenter.Send<object, string[]>(this, "ClearNotification", new string[] { NotificationType.PrivateMessage.ToString(), id.ToString() });
                }
            }
            catch (Exception exp)
            {
                this.IsBusy = false;
                await BaseViewModel.ShowPopup("Alert", exp.Message, "Ok");
            }
        }

        /// <summary>  
        /// Update the message   
        /// </summary>  
        private void UpdateMessages()
        {
            this.IsBusy = true;
            if (this.PrivateMessages != null && this.PrivateMessages.Any())
            {
                var message = this.PrivateMessages.LastOrDefault();
                if (message != null)
                {
                    DateTime timestamp = System.DateTime.Now;
                    if (message.SenderId == TorrerioData.AgentId)
                    {
                        this.Messages.Add(new TextMessage()
                        {
                            Author = this.CurrentUser,
                            Text = message.Content,
                            DateTime = timestamp,
                        });
                    }
                    else
                    {
                        this.Messages.Add(new TextMessage()
                        {
                            Author = new Author(),
                            Text = message.Content,
                            DateTime = timestamp,
                        });
                    }

                    foreach (var item in message.DigitalArtifacts)
                    {
                        item.Uri = !item.Uri.Contains("?sv=") ? item.Uri + KeyVaultManager.GetFileAccessSignature(item.Uri, false) : item.Uri;
                        this.Messages.Add(new ImageMessage
                        {
                            Author = message.SenderId == TorrerioData.AgentId ? this.CurrentUser : this.SenderAuthor,
                            Source = item.Uri,
                            DateTime = timestamp,
                        });
                    }
                }
            }
            this.IsBusy = false;
        }

        /// <summary>
        /// Get private messages
        /// </summary>
        private async Task<ObservableCollection<PrivateMessage>> GetPrivateMessage(Guid senderId, Guid participantId)
        {
            try
            {
                this.IsBusy = true;
                ApiResult<List<PrivateMessage>> getMessages = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetPrivateMessages(senderId, participantId, TorrerioData.AuthToken, this.cancelToken.Token, skip: this.skip, take: this.take);

                if (getMessages != null && getMessages.Success)
                {
                    return new ObservableCollection<PrivateMessage>(getMessages.Data);
                }
                else if (!getMessages.Success && !this.cancelToken.IsCancellationRequested)
                {
                    await BaseViewModel.ShowPopup("Alert", getMessages.Message, "Ok");
                }

                this.IsBusy = false;
            }
            catch (Exception exp)
            {
                this.IsBusy = false;
                await BaseViewModel.ShowPopup("Alert", exp.Message, "Ok");
            }

            return null;
        }

        /// <summary>
        /// Load more messages
        /// </summary>
        public async Task LoadMoreMessages(object obj)
        {
            try
            {
                this.IsLoadMoreMessages = true;
                // The other party is derived with the same sender-then-recipient rule; newMember,
                // when set, takes precedence as the request target below.
                var agent = this.PrivateMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender ?? this.PrivateMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient;
                if (agent != null || this.newMember != null)
                {
                    
                    // Widens take to skip + LoadItemCount. Example: with LoadItemCount 20 and skip
                    // 20, the request asks for skip 20 and take 40.
                    this.take = this.skip + TorrerioData.LoadItemCount;
                    ApiResult<List<PrivateMessage>> messages = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).GetPrivateMessages(TorrerioData.AgentId, this.newMember != null ? this.newMember.Id : agent.Id, TorrerioData.AuthToken, this.cancelToken.Token, skip: this.skip, take: this.take);
                    if (messages != null && messages.Success && messages.Data != null)
                    {
                        this.IsLoadMoreMessages = false;
                        // Processes newest first and inserts each at index 0, so the oldest ends
                        // up on top. Example: messages at 10:00 and 9:00 insert 10:00 first, then
                        // 9:00 above it.
                        foreach (var message in messages.Data.OrderByDescending(s => s.TimeStamp).ToList())
                        {
                            // Messages whose Id is already loaded are skipped, so overlapping
                            // pages do not duplicate entries.
                            if (!this.PrivateMessages.Any(s => s.Id == message.Id))
                            {
                                this.PrivateMessages.Insert(0, message);
                                var timestamp = TimeConversion.UTCtimetoLocal(message.TimeStamp);
                                if (message.SenderId == TorrerioData.AgentId)
                                {
                                    this.Messages.Insert(0, new TextMessage()
                                    {
                                        Author = this.CurrentUser,
                                        Text = message.Content,
                                        DateTime = timestamp.Value,
                                    });
                                }
                                else
                                {
                                    this.Messages.Insert(0, new TextMessage()
                                    {
                                        Author = new Author(),
                                        Text = message.Content,
                                        DateTime = timestamp.Value,
                                    });
                                }


                                // Images are inserted at index 0 after the text, so for
                                // loaded-earlier messages each image appears above its text.
                                foreach (var item in message.DigitalArtifacts)
                                {
                                    item.Uri = !item.Uri.Contains("?sv=") ? item.Uri + KeyVaultManager.GetFileAccessSignature(item.Uri, false) : item.Uri;
                                    this.Messages.Insert(0, new ImageMessage
                                    {
                                        Author = message.SenderId == TorrerioData.AgentId ? this.CurrentUser : this.SenderAuthor,
                                        Source = item.Uri,
                                        DateTime = timestamp.Value,
                                    });
                                }
                            }
                        }

                        // Skip advances by a full LoadItemCount whatever number of messages was
                        // actually new.
                        this.skip += TorrerioData.LoadItemCount;

                        // An empty page sets LoadMoreBehavior to None, so the list stops offering
                        // further loads.
                        if (messages.Data == null || !messages.Data.Any())
                        {
                            this.LoadMoreBehavior = LoadMoreOption.None;
                        }
                    }
                    else if (!messages.Success)
                    {
                        this.IsLoadMoreMessages = false;
                        if (!this.cancelToken.IsCancellationRequested)
                        {
                            await BaseViewModel.ShowPopup("Alert", messages.Message, "Ok");
                        }
                    }

                    this.IsLoadMoreMessages = false;
                }
            }
            catch (Exception exp)
            {
                await BaseViewModel.ShowPopup("Alert", exp.Message, "Ok");
            }
        }

        /// <summary>
        /// Send message
        /// </summary>
        private async void SendMessage(object textMessage)
        {
            try
            {
                if (this.canSendMessage)
                {
                    this.IsBusy = true;
                    var message = MessageText;
                    this.MessageText = string.Empty;
                    this.canSendMessage = false;
                    // Whitespace-only text adds no local item, but the request below is still
                    // made.
                    if (!string.IsNullOrWhiteSpace(message))
                    {
                        this.Messages.Add(new TextMessage()
                        {
                            Author = this.CurrentUser,
                            Text = message.Trim(),
                            DateTime = System.DateTime.Now,
                        });
                    }

                    var agent = this.PrivateMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender;
                    if (agent is null)
                    {
                        agent = this.PrivateMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient;
                    }

                    // The target is the derived agent's id. Failing that, it is the other side of
                    // the first message, taking SenderId when it is not this agent and RecipientId
                    // otherwise. With no messages it is newMember.Id.
                    var id = this.PrivateMessages != null && this.PrivateMessages.Any() ? agent?.Id ?? this.PrivateMessages.Select(s => s.SenderId != TorrerioData.AgentId ? s.SenderId : s.RecipientId).First() : this.newMember.Id;
                    // Sends with the current TorrerioData.IncidentId and the trimmed text.
                    ApiResult<PrivateMessage> newMessage = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).AddPrivateMessage(TorrerioData.AgentId, id, TorrerioData.IncidentId, message.Trim(), TorrerioData.AuthToken, this.cancelToken.Token);
                    if (newMessage != null && newMessage.Success)
                    {
                        if (this.PrivateMessages == null)
                        {
                            this.PrivateMessages = new ObservableCollection<PrivateMessage>();
                        }

                        // Adds the server's copy only to PrivateMessages; Messages already shows
                        // the local item.
                        this.PrivateMessages.Add(newMessage.Data);
                        // An existing conversation sends "UpdateRecentMessage" with true. A
                        // conversation started from a selection sends "AddRecentMessage" with the
                        // whole collection; newMember is then cleared so later sends resolve the
                        // target from PrivateMessages.
                        if (this.newMember == null)
                        {
                            MessagingCenter.Send(this, "UpdateRecentMessage", true);
                        }
                        else
                        {
                            MessagingCenter.Send(this, "AddRecentMessage", this.PrivateMessages);
                        }

                        MessageText = string.Empty;
                        this.newMember = null;
                        this.IsBusy = false;
                    }
                    else if (!newMessage.Success)
                    {
                        this.IsBusy = false;
                        if (!this.cancelToken.IsCancellationRequested)
                        {
                            await BaseViewModel.ShowPopup("Alert", newMessage.Message, "Ok");
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                this.IsBusy = false;
                this.canSendMessage = true;
                await BaseViewModel.ShowPopup("Alert", exp.Message, "Ok");
            }
            finally
            {
                // Re-enables sending on every path, including the server-failure branch that does
                // not throw.
                this.canSendMessage = true;
            }
        }

        /// <summary>
        /// Reports the conversation to the server as seen by sending a Notification from this agent
        /// with the other party as RecipientId and type PrivateMessage. It runs only when messages
        /// exist or newMember is set, and it is called after the first render and after each
        /// incoming message.
        /// </summary>
        private async void UpdateSeenNotification()
        {
            try
            {
                if ((this.PrivateMessages != null && this.PrivateMessages.Any()) || this.newMember != null)
                {
                    var agent = this.PrivateMessages?.FirstOrDefault(s => s.SenderId != TorrerioData.AgentId)?.Sender;
                    if (agent is null)
                    {
                        agent = this.PrivateMessages?.FirstOrDefault(s => s.RecipientId != TorrerioData.AgentId)?.Recipient;
                    }

                    // The other party's id comes from the derived agent when messages exist and
                    // one was found, and otherwise from newMember.
                    var id = this.PrivateMessages != null && this.PrivateMessages.Any() && agent != null ? agent.Id : this.newMember.Id;

                    ZaltaTo.Captin.Models.Notifications.Notification notification = new Notification();
                    notification.AgentId = TorrerioData.AgentId;
                    notification.RecipientId = id;
                    notification.NotificationType = NotificationType.PrivateMessage;
                    var updateSeen = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).UpdateSeenNotifcationForCurrentUser(notification, TorrerioData.AuthToken, this.cancelToken.Token);
                    // A failed update shows the server message unless cancellation was requested.
                    if (!updateSeen.Success && !this.cancelToken.IsCancellationRequested)
                    {
                        await BaseViewModel.ShowPopup("Alert", updateSeen.Message, "Ok");
                    }
                }
            }
            catch (System.Exception exp)
            {
                await BaseViewModel.ShowPopup("Alert", exp.Message, "Ok");
            }
        }

        #endregion
    }
}
