using System;
using Plugin.Media;
using Plugin.Media.Abstractions;
using global::TORRERIO.Core.Views;
using Xamarin.Forms;

namespace ZaltaTo.TORRERIO.Droid
{
    /// <summary>
    /// The Android camera screen behind CameraPage: when the page shows, the camera takes a picture, the page gets its
    /// path (FilePath) and closes, and CameraPage hands the picture to the notes or chat that opened it.
    /// </summary>
    internal static class CameraPageRenderer
    {
        internal static void Register(Xamarin.Forms.Application application)
        {
            application.PageAppearing += (sender, page) =>
            {
                if (page is CameraPage cameraPage && cameraPage.FilePath == null)
                {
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
            };
        }
    }
}
