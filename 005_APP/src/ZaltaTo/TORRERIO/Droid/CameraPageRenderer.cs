using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Plugin.Media;
using Plugin.Media.Abstractions;
using global::TORRERIO.Core.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZaltaTo.TORRERIO.Droid;

[assembly: ExportRenderer(typeof(CameraPage), typeof(CameraPageRenderer))]
namespace ZaltaTo.TORRERIO.Droid
{
    /// <summary>
    /// The Android camera screen behind CameraPage: when the page shows, the camera takes a picture, the page gets its
    /// path (FilePath) and closes, and CameraPage hands the picture to the notes or chat that opened it.
    /// </summary>
    public class CameraPageRenderer : PageRenderer
    {
        public CameraPageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Captures only on first attach (no old element) and only for a CameraPage.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null || !(Element is CameraPage cameraPage))
            {
                return;
            }

            Capture(cameraPage, () => CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Name = "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" }),
                path => cameraPage.FilePath = path);
        }

        /// <summary>
        /// What the camera screens do (this one and VideoRecorderPageRenderer): the camera's file is kept in the app's own
        /// folder, where the notes look for it, the page gets its path and closes.
        /// </summary>
        internal static void Capture(Page page, Func<Task<MediaFile>> camera, Action<string> setFilePath)
        {
            // Runs on the main thread, which the camera screen and navigation need. The page pops
            // whether the capture succeeded, was cancelled (null file) or threw.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    MediaFile file = await camera();
                    if (file != null)
                    {
                        // Keeps the camera's file name in the documents folder. File.Move throws
                        // if that name already exists there; the catch takes it and no path is
                        // set.
                        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Path.GetFileName(file.Path));
                        File.Move(file.Path, path);
                        setFilePath(path);
                    }
                }
                catch (Exception)
                {
                }
                await page.Navigation.PopAsync();
            });
        }
    }
}
