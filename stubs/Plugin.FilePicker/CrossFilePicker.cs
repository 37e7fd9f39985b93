// Stand-in for Xamarin.Plugin.FilePicker (not served here): PickFile returns the "next file" (`file PATH` of the screen stand-in), or null (cancelled).
using System;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new FilePickerImplementation();
    }

    sealed class FilePickerImplementation : IFilePicker
    {
        const string NextFileKey = "torrerio.next-file";

        public Task<FileData> PickFile(string[] allowedTypes = null)
        {
            string path = AppDomain.CurrentDomain.GetData(NextFileKey) as string;
            AppDomain.CurrentDomain.SetData(NextFileKey, null);
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileData(path));
        }
    }
}
