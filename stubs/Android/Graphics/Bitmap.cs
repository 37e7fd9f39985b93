// Stand-in for Xamarin.Android (not served here): Android.Graphics.Bitmap, a picture in memory. Nothing is drawn: it compresses to a blank (white, 1x1) PNG.
using System;
using System.IO;

namespace Android.Graphics
{
    public class Bitmap : IDisposable
    {
        static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");

        public Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public enum CompressFormat
        {
            Jpeg,
            Png,
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(BlankPng, 0, BlankPng.Length);
            return true;
        }

        public void Dispose()
        {
        }
    }
}
