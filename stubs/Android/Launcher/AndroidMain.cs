// Stand-in for Xamarin.Android (not served here): the program's Main, compiled into the app head — it launches the app's [Activity] as Android would and hands standard input to the screen stand-in.
using System;
using System.Reflection;
using Android.App;

namespace Android
{
    internal static class AndroidMain
    {
        // Creates the activity and calls OnCreate(null), OnStart, OnResume on the main thread; then runs commands until `quit` or the end of input,
        // and pauses the activity (Application.OnSleep saves Properties) before the process ends.
        static int Main(string[] args)
        {
            // As Xamarin.Android does, HOME is the app's own files folder on the device, so that Environment.SpecialFolder.MyDocuments
            // (HOME/Documents on .NET for Linux) is the app's folder, not the user's.
            string home = System.IO.Path.Combine(Android.OS.Environment.StorageRoot, "data", "files");
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            Type activityType = ActivityThread.FindActivity(Assembly.GetEntryAssembly());
            ActivityThread.Start(activityType);
            Xamarin.Forms.Internals.UIDispatcher.WaitIdle(TimeSpan.FromSeconds(30));
            if (Screen.Current == null)
            {
                Console.Error.WriteLine($"{activityType.Name} loaded no application (see the error above).");
                return 1;
            }
            Screen.Current.Run(Console.In);
            ActivityThread.Pause();
            return 0;
        }
    }
}
