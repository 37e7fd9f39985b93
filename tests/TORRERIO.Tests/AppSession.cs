using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using CaptinServer;

// Each session runs the app in a process of its own; run them one at a time so that none waits on a busy machine.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TORRERIO.Tests
{
    /// <summary>
    /// A run of the app as an officer starts it: the Captin server stand-in in this process on a free loopback port,
    /// and the Android head (MainActivity through the launcher) in its own process, driven through the screen stand-in.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        private readonly Process app;
        private readonly StringBuilder output = new StringBuilder();
        /// <summary>
        /// A fresh folder per session, so no session sees the properties or storage files another
        /// one saved.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "torrerio-test-" + Guid.NewGuid().ToString("N"));

        public WebApplication Server { get; }

        public Store Store => CaptinServerApp.StoreOf(Server);

        /// <summary>The app's own files folder on the device (HOME; its Documents hold the recordings).</summary>
        public string AppFiles => Path.Combine(folder, "android", "data", "files");

        /// <summary>
        /// Static, so that one Azurite serves every session in this test process.
        /// </summary>
        private static Process azurite;

        public AppSession()
        {
            // Azurite has to be up before the app starts, because the app uploads media to it.
            StartAzurite();
            // Port 0 lets the server pick a free port; BaseUrl reports the one it actually got.
            Server = CaptinServerApp.Start("http://127.0.0.1:0");
            Directory.CreateDirectory(folder);
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "TORRERIO.Android.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            // These variables point the app at this server and at the session's own folder, so
            // every session starts without a saved login.
            start.Environment["TORRERIO_SERVER"] = CaptinServerApp.BaseUrl(Server);
            start.Environment["TORRERIO_PROPERTIES"] = Path.Combine(folder, "properties.json");
            start.Environment["TORRERIO_STORAGE"] = Path.Combine(folder, "storage.json");
            start.Environment["TORRERIO_ANDROID_STORAGE"] = Path.Combine(folder, "android");
            app = Process.Start(start);
            // The handlers run on other threads, so every write to output and every read of it
            // takes the same lock. Both are attached before reading begins, so no line is lost.
            app.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            app.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            app.BeginOutputReadLine();
            app.BeginErrorReadLine();
        }

        /// <summary>
        /// All the app has printed so far.
        /// </summary>
        public string Transcript
        {
            get { lock (output) return output.ToString(); }
        }

        /// <summary>
        /// Gives the screen one command (tap, type, pick, back, answer, file, wait ...).
        /// </summary>
        public AppSession Do(string command)
        {
            // Flushed, so the app receives the command now rather than when the buffer fills.
            app.StandardInput.WriteLine(command);
            app.StandardInput.Flush();
            return this;
        }

        /// <summary>
        /// Waits until the app has printed the text after the given position of the transcript, and returns where it stands.
        /// </summary>
        public int WaitFor(string text, int from = 0, int seconds = 30)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < until)
            {
                // Searching from the given position ignores earlier output, so text from a screen
                // shown before the action does not count.
                int at = Transcript.IndexOf(text, from, StringComparison.Ordinal);
                if (at >= 0)
                {
                    return at;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException($"The app did not show \"{text}\". It printed:\n{Transcript}");
        }

        /// <summary>
        /// Logs in on the login page and waits for the incident home.
        /// </summary>
        public int LogIn(string email, string password)
        {
            WaitFor("--- LoginPage ---");
            // Taken before the commands, so only what the login prints can match.
            int from = Transcript.Length;
            Do($"type Email {email}").Do($"type Password {password}").Do("tap Login");
            return WaitFor("--- TORRERIO ---", from);
        }

        /// <summary>
        /// Goes on duty with the master menu's switch, waits until the home shows the incident's brief, and returns where
        /// that screen starts in the transcript.
        /// </summary>
        public int GoOnDuty()
        {
            int from = Transcript.Length;
            // "wait Sign Out" holds until the menu is shown, so the switch tap does not land on
            // the home.
            Do("tap menu").Do("wait Sign Out").Do("tap switch");
            int brief = WaitFor("Digital briefing", from);
            // Searches back from the brief to the "--- " header of its screen, so later waits can
            // look at the whole screen.
            return Transcript.LastIndexOf("--- ", brief, StringComparison.Ordinal);
        }

        /// <summary>
        /// Reads (or changes) the server's store while holding its lock.
        /// </summary>
        public T Read<T>(Func<Store, T> read)
        {
            // The store object itself is the lock, so a read does not interleave with changes made
            // under the same lock.
            lock (Store)
            {
                return read(Store);
            }
        }

        /// <summary>
        /// Waits until the server's store holds what the job should leave (some calls are not awaited by the app), checking
        /// it under the store's lock every 100 ms for the given seconds.
        /// </summary>
        public void Until(Func<Store, bool> holds, string what, int seconds = 20)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                // The condition is tested before the deadline, so it is checked at least once even
                // with seconds 0.
                if (Read(holds))
                {
                    return;
                }
                if (DateTime.UtcNow > until)
                {
                    throw new TimeoutException($"The server never held: {what}. The app printed:\n{Transcript}");
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Another officer's phone: logs in to the server over REST and returns the token.
        /// </summary>
        public string Token(string email, string password)
        {
            // Escaped because passwords such as FieldOne#1 hold a '#', which would otherwise start
            // the URL's fragment.
            var info = JObject.Parse(Call(null, HttpMethod.Get,
                $"api/account/login?email={Uri.EscapeDataString(email)}&password={Uri.EscapeDataString(password)}"));
            return (string)info["AuthToken"];
        }

        /// <summary>
        /// Calls the server over REST, with the token (if any) and the body as JSON (if any); asserts that the call succeeds
        /// and returns the response's text.
        /// </summary>
        public string Call(string token, HttpMethod method, string route, object body = null)
        {
            using var http = new HttpClient { BaseAddress = new Uri(CaptinServerApp.BaseUrl(Server)) };
            var request = new HttpRequestMessage(method, route);
            if (token != null)
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            }
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            var response = http.Send(request);
            string text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // On failure the message shows the route and the server's answer.
            Assert.True(response.IsSuccessStatusCode, route + ": " + text);
            return text;
        }

        /// <summary>
        /// A file on the device for the camera, gallery or file pick to return (`file PATH`): the bytes, in a new file whose
        /// name ends with the given one.
        /// </summary>
        public static string DeviceFile(string name, byte[] bytes)
        {
            // The GUID keeps files apart, and ending with the given name keeps its extension for
            // the pick.
            string path = Path.Combine(Path.GetTempPath(), "torrerio-device-" + Guid.NewGuid().ToString("N") + "-" + name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// A file on the device of the given size, of random bytes (the same for the same size).
        /// </summary>
        public static string DeviceFile(string name, int size)
        {
            var bytes = new byte[size];
            // Seeding with the size makes two files of the same size hold the same bytes.
            new Random(size).NextBytes(bytes);
            return DeviceFile(name, bytes);
        }

        /// <summary>
        /// A photo on the device: a one-pixel JPEG.
        /// </summary>
        public static string Photo() => DeviceFile("photo.jpg", Convert.FromBase64String(
            "/9j/4AAQSkZJRgABAQEASABIAAD/2wBDAP//////////////////////////////////////////////////////////////////////////////////////wgALCAABAAEBAREA/8QAFBABAAAAAAAAAAAAAAAAAAAAAP/aAAgBAQABPxA="));

        /// <summary>
        /// A picture on the device: a one-pixel PNG.
        /// </summary>
        public static string PngPhoto() => DeviceFile("photo.png", Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));

        /// <summary>
        /// Azurite, the blob storage the app uploads media to, on 127.0.0.1:10000 (from the repository's npm install).
        /// </summary>
        private static void StartAzurite([CallerFilePath] string thisFile = "")
        {
            // The lock on the type keeps two sessions from starting Azurite at the same time.
            lock (typeof(AppSession))
            {
                try
                {
                    // If something already answers on port 10000, it is used as it is.
                    using (new TcpClient("127.0.0.1", 10000))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                }
                // CallerFilePath is where this file lies at compile time; two levels up from its
                // folder is the repository root.
                string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", ".."));
                azurite = Process.Start(new ProcessStartInfo(Path.Combine(root, "node_modules", ".bin", "azurite-blob"),
                    "--blobHost 127.0.0.1 --blobPort 10000 --silent --location " + Path.Combine(Path.GetTempPath(), "torrerio-azurite"))
                { UseShellExecute = false, RedirectStandardOutput = true });
                // Kills Azurite and its child processes when the test process ends.
                AppDomain.CurrentDomain.ProcessExit += (s, e) => azurite.Kill(true);
                // Waits up to 100 tries of 100 ms, about 10 s, for the port to open; if it never
                // opens, this returns without an error.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        using (new TcpClient("127.0.0.1", 10000))
                        {
                            return;
                        }
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
        }

        public void Dispose()
        {
            try
            {
                // Asks the app to quit, giving it 10 s before killing its process tree. Errors are
                // ignored, so the server still stops and the folder is still deleted.
                Do("quit");
                if (!app.WaitForExit(10000))
                {
                    app.Kill(true);
                }
            }
            catch (Exception)
            {
            }
            // Stopped only after the app is gone, so the app makes no further calls to it.
            Server.StopAsync().Wait();
            Directory.Delete(folder, true);
        }
    }
}
