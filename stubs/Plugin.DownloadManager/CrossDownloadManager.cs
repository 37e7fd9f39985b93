// Stand-in for Xam.Plugins.DownloadManager (not served here): CrossDownloadManager keeps the settings it is given and does nothing else.
using System;
using Plugin.DownloadManager.Abstractions;

namespace Plugin.DownloadManager
{
    public enum DownloadVisibility
    {
        VisibleNotifyCompleted = 1,
    }

    public static class CrossDownloadManager
    {
        public static IDownloadManager Current { get; } = new DownloadManagerImplementation();
    }

    public class DownloadManagerImplementation : IDownloadManager
    {
        public Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }
        public DownloadVisibility NotificationVisibility { get; set; }
        public bool IsVisibleInDownloadsUi { get; set; }
    }
}
