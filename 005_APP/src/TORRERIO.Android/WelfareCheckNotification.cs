using System;
using System.Linq;
using Android.App;
using Android.Content;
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
        internal static void Subscribe(Context context)
        {
            MessagingCenter.Subscribe<CaptinClientXamarinForms, OfficerWelfareCheckNotificationArgs>(context, "welfareCheck", (sender, args) =>
            {
                Device.BeginInvokeOnMainThread(() => ShowNotification(args));
            });
        }

        private static void ShowNotification(OfficerWelfareCheckNotificationArgs args)
        {
            // The notification's id is the check's place in App.notificationItems (OfficerWelfareCheckViewModel clears it by that place).
            var welfareCheckId = args.WelfareCheckId.ToString();
            App.notificationItems[welfareCheckId] = new string[] { welfareCheckId, args.IncidentId.ToString() };
            var notificationId = Array.FindIndex(App.notificationItems.Keys.ToArray(), x => x == welfareCheckId);
            var values = new string[] { welfareCheckId, notificationId.ToString() };

            var notification = new Notification
            {
                ChannelId = MainActivity.CHANNEL_ID,
                ContentTitle = args.Title,
                ContentText = args.Content
            };
            notification.Actions.Add(new Notification.Action(0, "Yes", new Intent(MainActivity.YES).PutExtra("YES_Intent", values)));
            notification.Actions.Add(new Notification.Action(0, "No", new Intent(MainActivity.NO).PutExtra("NO_Intent", values)));
            notification.Actions.Add(new Notification.Action(0, "Need medical assistance",
                new Intent(MainActivity.NEED_MEDICAL_ASSISTANCE).PutExtra("NEED_MEDICAL_ASSISTANCE_Intent", values)));

            var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
            notificationManager?.Notify(notificationId, notification);
        }
    }
}
