using System;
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

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null || !(Element is CameraPage cameraPage))
            {
                return;
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                MediaFile picture = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Name = "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg" });
                if (picture != null)
                {
                    // the camera screen keeps the picture in the app's own folder, where the notes look for it
                    string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), System.IO.Path.GetFileName(picture.Path));
                    System.IO.File.Move(picture.Path, path);
                    cameraPage.FilePath = path;
                }
                await cameraPage.Navigation.PopAsync();
            });
        }
    }
}
