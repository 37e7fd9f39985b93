// Stand-in for Xamarin.AndroidX.Core (not served here): AndroidX.Core.App.NotificationCompat.Builder, which builds the Android.App.Notification that NotificationManager.Notify posts.
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public class Builder
        {
            readonly Notification _notification = new Notification();

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Builder SetSmallIcon(int icon)
            {
                _notification.SmallIcon = icon;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                _notification.ContentTitle = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.ContentText = text;
                return this;
            }

            public Builder AddAction(int icon, string title, PendingIntent intent)
            {
                _notification.Actions.Add(new Notification.Action(icon, title, intent));
                return this;
            }

            /// <summary>
            /// Returns one shared instance, so later setter calls alter notifications already
            /// built; AndroidX builds a new Notification on each call.
            /// </summary>
            public Notification Build() => _notification;
        }
    }
}
