// Stand-in for Xamarin.Android (not served here): Android.Content.Context (system services, permissions, app folders).
using System;
using Android.Content.PM;

namespace Android.Content
{
    public abstract class Context
    {
        public const string NotificationService = "notification";

        public virtual Context ApplicationContext => Android.App.Application.Context;

        // Every permission is granted on this device.
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;

        public const string LocationService = "location";

        public virtual object GetSystemService(string name) => name == NotificationService ? Android.App.NotificationManager.Instance
            : name == LocationService ? Android.Locations.LocationManager.Instance : null;

        // The app's own folder on "external storage": a folder under the stand-in's data folder.
        public virtual Java.IO.File GetExternalFilesDir(string type) => Android.OS.Environment.Folder("Android/data/files", type);
    }
}
