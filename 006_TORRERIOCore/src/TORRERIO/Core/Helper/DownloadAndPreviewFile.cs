using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.Helper
{
    /// <summary>
    /// Downloads a file (such as the lead's .docx) and opens it in the app the device has for it.
    /// </summary>
    [Preserve(AllMembers = true)]
    public static class DownloadAndPreviewFile
    {
        /// <summary>
        /// Opens the file at the given path or address for preview.
        /// </summary>
        /// <param name="path">A local file path or the file's address.</param>
        public static async void OpenFileForPreview(string path)
        {
            // A path that exists as a file opens in the device's app for its type; anything else
            // is opened as an address, and new Uri throws if it is not one.
            if (File.Exists(path))
                await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(path) });
            else
                await Launcher.OpenAsync(new Uri(path));
        }

        /// <summary>
        /// Downloads the file to the documents folder, opens it and returns its local path.
        /// </summary>
        /// <param name="url">The file's address.</param>
        /// <returns>The local file path.</returns>
        public static async Task<string> DownloadAndReturnFilePath(string url)
        {
            // The name is taken from the URL's path without its query, so a path ending in
            // /files/report.docx saves as report.docx; an existing file with that name is
            // overwritten.
            var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Path.GetFileName(new Uri(url).LocalPath));
            using (var client = new HttpClient())
            {
                File.WriteAllBytes(filePath, await client.GetByteArrayAsync(url));
            }

            // The open is not awaited, so the path is returned while the file may still be
            // opening.
            OpenFileForPreview(filePath);
            return filePath;
        }
    }
}
