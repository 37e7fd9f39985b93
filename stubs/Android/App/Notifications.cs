// Stand-in for Xamarin.Android (not served here): notification channels, notifications, pending intents and the NotificationManager; a posted notification is printed by the screen stand-in and kept with its actions until cancelled.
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
        }

        internal string Id { get; }
        public string Description { get; set; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 0x04000000,
        UpdateCurrent = 0x08000000,
    }

    // An intent handed to the system to be started later for the app (a notification's action): GetActivity's intent reaches the activity.
    public sealed class PendingIntent
    {
        PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        internal Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        // What the system does when the notification's action is tapped: the running single-instance activity gets the intent (OnNewIntent).
        internal void Send() => ActivityThread.NewIntent(Intent);
    }

    // A notification as the shade shows it (built by NotificationCompat.Builder): a tap on an action sends the action's pending intent.
    public class Notification
    {
        internal string ChannelId;
        internal int SmallIcon;
        internal string ContentTitle;
        internal string ContentText;
        internal readonly List<Action> Actions = new List<Action>();

        internal sealed class Action
        {
            internal Action(int icon, string title, PendingIntent intent)
            {
                Title = title;
                Intent = intent;
            }

            internal string Title { get; }
            internal PendingIntent Intent { get; }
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
        internal static event EventHandler Changed;

        // The notifications in the shade, oldest first.
        internal static IReadOnlyList<(int Id, Notification Notification)> Posted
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

        // As on Android 8 and later, a notification of a channel that was never created is not shown.
        public void Notify(int id, Notification notification)
        {
            lock (_channels)
                if (!_channels.ContainsKey(notification.ChannelId))
                    return;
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
