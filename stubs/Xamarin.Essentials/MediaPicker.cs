// Stand-in for Xamarin.Essentials (not served here): MediaPicker returns the "next file" set by the screen stand-in's `file PATH`, or null (cancelled).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath ?? throw new ArgumentNullException(nameof(fullPath));
        }

        public string FullPath { get; }
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath)
        {
        }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        const string NextFileKey = "torrerio.next-file";

        /// <summary>
        /// The options are ignored and no picker opens, unlike Xamarin.Essentials.
        /// </summary>
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            string path = AppDomain.CurrentDomain.GetData(NextFileKey) as string;
            AppDomain.CurrentDomain.SetData(NextFileKey, null);
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(path));
        }
    }
}
