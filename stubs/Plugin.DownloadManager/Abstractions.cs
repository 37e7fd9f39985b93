// Stand-in for Xam.Plugins.DownloadManager (not served here): the IDownloadManager and IDownloadFile contracts.
using System;

namespace Plugin.DownloadManager.Abstractions
{
    public interface IDownloadFile
    {
        string Url { get; }
    }

    public interface IDownloadManager
    {
        Func<IDownloadFile, string> PathNameForDownloadedFile { get; set; }
    }
}
