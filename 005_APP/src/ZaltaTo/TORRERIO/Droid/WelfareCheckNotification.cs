using System;
using System.Linq;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using Xamarin.Forms;

namespace ZaltaTo.TORRERIO.Droid
{
    /// <summary>
    /// Raises the officer welfare check that the hub delivers ("welfareCheck") as an Android notification whose
    /// Yes, No and Need medical assistance actions MainActivity.OnNewIntent handles.
    /// </summary>
    internal static class WelfareCheckNotification
    {
        /// <summary>
        /// The context is the subscriber, and the handler stays registered until it is unsubscribed
        /// with that same context.
        /// </summary>
        internal static void Subscribe(Context context)
        {
            MessagingCenter.Subscribe<CaptinClientXamarinForms, OfficerWelfareCheckNotificationArgs>(context, "welfareCheck", (sender, args) =>
            {
                // The notification is built and shown on the main thread, whatever thread the
                // message arrived on.
                Device.BeginInvokeOnMainThread(() => ShowNotification(args));
            });
        }

        private static void ShowNotification(OfficerWelfareCheckNotificationArgs args)
        {
            // The notification's id is the check's place in App.notificationItems (OfficerWelfareCheckViewModel clears it by that place).
            var welfareCheckId = args.WelfareCheckId.ToString();
            App.notificationItems[welfareCheckId] = new string[] { welfareCheckId, args.IncidentId.ToString() };
            // The notification id is the key's index in the keys' enumeration order, so the third
            // key gives 2.
            var notificationId = Array.FindIndex(App.notificationItems.Keys.ToArray(), x => x == welfareCheckId);
            // Every action carries the check's id and the notification id, so its handler knows
            // both the check and the notification the tap came from.
            var values = new string[] { welfareCheckId, notificationId.ToString() };

            var notification = new NotificationCompat.Builder(Android.App.Application.Context, MainActivity.CHANNEL_ID)
                .SetSmallIcon(Resource.Mipmap.icon)
                .SetContentTitle(args.Title)
                .SetContentText(args.Content)
                .AddAction(0, "Yes", ActionIntent(MainActivity.YES, "YES_Intent", values, notificationId))
                .AddAction(0, "No", ActionIntent(MainActivity.NO, "NO_Intent", values, notificationId))
                .AddAction(0, "Need medical assistance", ActionIntent(MainActivity.NEED_MEDICAL_ASSISTANCE, "NEED_MEDICAL_ASSISTANCE_Intent", values, notificationId))
                .Build();

            var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
            // Notifying again with the same id replaces the notification already shown instead of
            // adding another; without a notification manager nothing is shown.
            notificationManager?.Notify(notificationId, notification);
        }

        // The action's intent for MainActivity (single instance: it arrives through OnNewIntent); the request code is the
        // notification's id, so that each check's actions keep their own extras.
        private static PendingIntent ActionIntent(string action, string key, string[] values, int notificationId)
        {
            // Each action puts its values under its own extra key, so the handler can tell from
            // the key which button was tapped.
            var intent = new Intent(Android.App.Application.Context, typeof(MainActivity)).SetAction(action).PutExtra(key, values);
            // UpdateCurrent replaces the extras of an existing intent that has the same request
            // code and action; Immutable satisfies the mutability flag that Android 12 (API 31)
            // requires.
            return PendingIntent.GetActivity(Android.App.Application.Context, notificationId, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
        }
    }
}
