// Stand-in for Xamarin.Android (not served here): Android.OS.Environment, the shared storage folders (folders under a temp dir, or TORRERIO_ANDROID_STORAGE).
using System.IO;

namespace Android.OS
{
    public static class Environment
    {
        public static readonly string DirectoryDownloads = "Download";

        // The device's shared storage: TORRERIO_ANDROID_STORAGE, else <temp>/TORRERIO-android/storage.
        public static string StorageRoot
        {
            get
            {
                string root = System.Environment.GetEnvironmentVariable("TORRERIO_ANDROID_STORAGE");
                return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "TORRERIO-android", "storage") : root;
            }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Folder(null, type);

        internal static Java.IO.File Folder(string under, string type)
        {
            string path = Path.Combine(StorageRoot, under ?? "", type ?? "");
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}
