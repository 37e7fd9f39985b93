// Stand-in for Syncfusion Xamarin controls (not served here): SfChat, its authors and messages (messages are data; sending adds one as the control does).
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using LoadMoreOption = Syncfusion.ListView.XForms.LoadMoreOption;

namespace Syncfusion.XForms.Chat
{
    public class Author : INotifyPropertyChanged
    {
        string _name;
        ImageSource _avatar;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get => _name; set => Set(ref _name, value); }
        public ImageSource Avatar { get => _avatar; set => Set(ref _avatar, value); }

        void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public interface IMessage : INotifyPropertyChanged
    {
        Author Author { get; set; }
        DateTime DateTime { get; set; }
    }

    public interface ITextMessage : IMessage
    {
        string Text { get; set; }
    }

    public interface IImageMessage : ITextMessage
    {
        ImageSource Source { get; set; }
    }

    public class TextMessage : ITextMessage
    {
        Author _author;
        DateTime _dateTime;
        string _text;

        public event PropertyChangedEventHandler PropertyChanged;

        public Author Author { get => _author; set => Set(ref _author, value); }
        public DateTime DateTime { get => _dateTime; set => Set(ref _dateTime, value); }
        public string Text { get => _text; set => Set(ref _text, value); }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ImageMessage : TextMessage, IImageMessage
    {
        ImageSource _source;

        public ImageSource Source { get => _source; set => Set(ref _source, value); }
    }

    public class SendMessageEventArgs : EventArgs
    {
        internal SendMessageEventArgs(IMessage message)
        {
            Message = message;
        }

        public IMessage Message { get; }
        public bool Handled { get; set; }
    }

    // The conversation is data (Messages: author, text, image); the screen stand-in prints it and sends with Send.
    public class SfChat : View
    {
        public static readonly BindableProperty MessagesProperty = Bindable.Property<SfChat>(nameof(Messages), typeof(object));
        public static readonly BindableProperty CurrentUserProperty = Bindable.Property<SfChat>(nameof(CurrentUser), typeof(Author));
        public static readonly BindableProperty SendMessageCommandProperty = Bindable.Property<SfChat>(nameof(SendMessageCommand), typeof(ICommand));
        public static readonly BindableProperty LoadMoreBehaviorProperty = Bindable.Property<SfChat>(nameof(LoadMoreBehavior), typeof(LoadMoreOption), LoadMoreOption.None);
        /// <summary>
        /// LoadMoreBehavior and LoadMoreCommand are only stored and the command is never run,
        /// whereas SfChat runs it when the user reaches the top of the conversation.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty = Bindable.Property<SfChat>(nameof(LoadMoreCommand), typeof(ICommand));

        public SfChat()
        {
            Messages = new ObservableCollection<object>();
            CurrentUser = new Author();
        }

        public event EventHandler<SendMessageEventArgs> SendMessage;

        public object Messages { get => GetValue(MessagesProperty); set => SetValue(MessagesProperty, value); }
        public Author CurrentUser { get => (Author)GetValue(CurrentUserProperty); set => SetValue(CurrentUserProperty, value); }
        public ICommand SendMessageCommand { get => (ICommand)GetValue(SendMessageCommandProperty); set => SetValue(SendMessageCommandProperty, value); }
        public LoadMoreOption LoadMoreBehavior { get => (LoadMoreOption)GetValue(LoadMoreBehaviorProperty); set => SetValue(LoadMoreBehaviorProperty, value); }
        public ICommand LoadMoreCommand { get => (ICommand)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }

        // Every message is in view headless.
        public void ScrollToMessage(object message)
        {
        }

        // Typed in the editor and sent (for the screen stand-in): SendMessage, SendMessageCommand, then the message is added unless handled.
        public void Send(string text)
        {
            // Only Send creates a message, always a TextMessage stamped with local time, whereas
            // SfChat builds one from its editor when the user taps send.
            var args = new SendMessageEventArgs(new TextMessage { Author = CurrentUser, Text = text, DateTime = DateTime.Now });
            SendMessage?.Invoke(this, args);
            if (SendMessageCommand?.CanExecute(args) == true)
                SendMessageCommand.Execute(args);
            if (!args.Handled)
                (Messages as IList)?.Add(args.Message);
        }
    }
}
