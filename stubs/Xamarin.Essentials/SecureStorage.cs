// Stand-in for Xamarin.Essentials (not served here): SecureStorage kept in a JSON file (TORRERIO_STORAGE, else a per-user app-data file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keys and values are written as plain JSON text to one file, and each call rereads and
    /// rewrites the whole file. Xamarin.Essentials instead encrypts them with the platform key
    /// store.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object s_lock = new object();

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("TORRERIO_STORAGE");
                if (!string.IsNullOrEmpty(path))
                    return path;
                string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(string.IsNullOrEmpty(root) ? Path.GetTempPath() : root, "TORRERIO", "securestorage.json");
            }
        }

        static Dictionary<string, string> Load(string path) =>
            File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>() : new Dictionary<string, string>();

        static void Save(string path, Dictionary<string, string> values)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (s_lock)
            {
                string path = FilePath;
                var values = Load(path);
                values[key] = value;
                Save(path, values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (s_lock)
            {
                string path = FilePath;
                var values = Load(path);
                if (!values.Remove(key))
                    return false;
                Save(path, values);
                return true;
            }
        }
    }
}
