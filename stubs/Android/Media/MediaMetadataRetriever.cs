// Stand-in for Xamarin.Android (not served here): Android.Media.MediaMetadataRetriever, which reads a video's length and frames.
// Nothing is decoded: a video's length is 0 ms and a frame is a blank bitmap.
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Media
{
    public enum MetadataKey
    {
        Duration = 9,
    }

    public class MediaMetadataRetriever : IDisposable
    {
        string _source;

        public void SetDataSource(string path) => _source = path;

        public void SetDataSource(string uri, IDictionary<string, string> headers) => _source = uri;

        public string ExtractMetadata(MetadataKey key)
        {
            return key == MetadataKey.Duration && _source != null ? "0" : null;
        }

        public Bitmap GetFrameAtTime(long timeUs) => new Bitmap(96, 96);

        public void Release() => _source = null;

        public void Dispose() => Release();
    }
}
