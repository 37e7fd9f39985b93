// Stand-in for Xam.Plugin.Media (not served here): a take or pick returns the "next file" (`file PATH` of the screen stand-in); a take stores a copy under the requested Name.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    sealed class MediaImplementation : IMedia
    {
        const string NextFileKey = "torrerio.next-file";

        public Task<bool> Initialize() => Task.FromResult(true);
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;
        public bool IsPickVideoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Store(options?.Name));
        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options) => Task.FromResult(Store(options?.Name));

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            string source = TakeNextFile();
            return Task.FromResult(source == null ? null : new MediaFile(source));
        }

        static string TakeNextFile()
        {
            string path = AppDomain.CurrentDomain.GetData(NextFileKey) as string;
            AppDomain.CurrentDomain.SetData(NextFileKey, null);
            return string.IsNullOrEmpty(path) ? null : path;
        }

        // The camera "records" the next file: copied into the app's media folder under the requested name (name_1.ext, ... when taken).
        static MediaFile Store(string name)
        {
            string source = TakeNextFile();
            if (source == null)
                return null;
            string folder = Path.Combine(Path.GetTempPath(), "torrerio-media");
            Directory.CreateDirectory(folder);
            name = string.IsNullOrWhiteSpace(name) ? Path.GetFileName(source) : Path.GetFileName(name);
            string target = Path.Combine(folder, name);
            for (int i = 1; File.Exists(target); i++)
                target = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + "_" + i + Path.GetExtension(name));
            File.Copy(source, target);
            return new MediaFile(target);
        }
    }
}
