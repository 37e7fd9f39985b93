/*
 * Both methods open a MediaMetadataRetriever through Open and dispose it when they return.
 * GetThumbNail takes its isLocal flag from the caller, while GetVideoLength treats any uri not
 * starting with "http" as a local file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Media;
using GarviTec.Interface;
using Xamarin.Forms;
using ZaltaTo.TORRERIO.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(Thumbnail))]
namespace ZaltaTo.TORRERIO.Droid
{
    /// <summary>
    /// A video's first frame as a picture, and its length ("mm:ss"), for a local file or a signed blob URL.
    /// </summary>
    public class Thumbnail : IThumbnail
    {
        public ImageSource GetThumbNail(string uri, bool isLocal = false)
        {
            // GetFrameAtTime takes microseconds, so 1000000 asks for the frame near one second in.
            using (var retriever = Open(uri, isLocal))
            using (Bitmap frame = retriever.GetFrameAtTime(1000000))
            {
                var png = new MemoryStream();
                frame.Compress(Bitmap.CompressFormat.Png, 100, png);
                // The PNG bytes are copied out, so the stream factory can build a fresh stream on
                // every call after the bitmap and retriever are disposed.
                byte[] bytes = png.ToArray();
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
        }

        public string GetVideoLength(string uri)
        {
            using (var retriever = Open(uri, !uri.StartsWith("http", StringComparison.OrdinalIgnoreCase)))
            {
                // Duration is in milliseconds; missing or unreadable metadata leaves 0, which
                // shows as "00:00".
                long.TryParse(retriever.ExtractMetadata(MetadataKey.Duration), out long milliseconds);
                return string.Format("{0:mm\\:ss}", TimeSpan.FromMilliseconds(milliseconds));
            }
        }

        private static MediaMetadataRetriever Open(string uri, bool isLocal)
        {
            var retriever = new MediaMetadataRetriever();
            if (isLocal)
            {
                retriever.SetDataSource(uri);
            }
            else
            {
                // The overload with a header dictionary opens a network URL, such as a signed blob
                // URL; no headers are sent.
                retriever.SetDataSource(uri, new Dictionary<string, string>());
            }

            return retriever;
        }
    }
}
