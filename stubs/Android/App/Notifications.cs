// Stand-in for Xamarin.Android (not served here): notification channels and the NotificationManager; a posted notification is printed by the screen stand-in and kept with its actions until cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public enum NotificationImportance
    {
        Default = 3,
    }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    // A notification as the shade shows it: a tap on it delivers ContentIntent, a tap on an action delivers the action's intent (through OnNewIntent).
    public class Notification
    {
        public string ChannelId { get; set; }
        public string ContentTitle { get; set; }
        public string ContentText { get; set; }
        public Intent ContentIntent { get; set; }
        public IList<Action> Actions { get; } = new List<Action>();

        public class Action
        {
            public Action(int icon, string title, Intent intent)
            {
                Title = title;
                Intent = intent;
            }

            public string Title { get; }
            public Intent Intent { get; }
        }
    }

    public class NotificationManager
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();
        readonly List<(int Id, Notification Notification)> _posted = new List<(int, Notification)>();

        NotificationManager()
        {
        }

        // Raised when a notification is posted or cancelled (the screen stand-in reprints).
        public static event EventHandler Changed;

        // The notifications in the shade, oldest first.
        public static IReadOnlyList<(int Id, Notification Notification)> Posted
        {
            get
            {
                lock (Instance._posted)
                    return Instance._posted.ToList();
            }
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_channels)
                _channels[channel.Id] = channel;
        }

        public void Notify(int id, Notification notification)
        {
            lock (_posted)
            {
                _posted.RemoveAll(p => p.Id == id);
                _posted.Add((id, notification));
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel(int id)
        {
            lock (_posted)
                _posted.RemoveAll(p => p.Id == id);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
