using System;
using Android.Content;
using Plugin.Media;
using Plugin.Media.Abstractions;
using global::TORRERIO.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZaltaTo.TORRERIO.Droid;

[assembly: ExportRenderer(typeof(VideoRecorderPage), typeof(VideoRecorderPageRenderer))]
namespace ZaltaTo.TORRERIO.Droid
{
    /// <summary>
    /// The Android video camera screen behind VideoRecorderPage: when the page shows, the camera records a video into the
    /// app's own folder (where the notes look for it), the page gets its path (FilePath) and closes, and VideoRecorderPage
    /// asks the notes for the video's caption.
    /// </summary>
    public class VideoRecorderPageRenderer : PageRenderer
    {
        public VideoRecorderPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            // Only the first attach to a VideoRecorderPage starts the camera; a re-attach
            // (OldElement set) or any other page type does nothing.
            if (e.OldElement != null || !(Element is VideoRecorderPage recorderPage))
            {
                return;
            }

            // The file is named from the local time to the second (VID_yyyyMMdd_HHmmss.mp4), and
            // the path of the recording is written to the page's FilePath.
            CameraPageRenderer.Capture(recorderPage, () => CrossMedia.Current.TakeVideoAsync(new StoreVideoOptions { Name = "VID_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".mp4" }),
                path => recorderPage.FilePath = path);
        }
    }
}
