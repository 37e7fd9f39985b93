// Stand-in for Xamarin.Android (not served here): what Android does to an activity (create, start, resume, pause, new intent), on the UI thread.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Android.App
{
    public static class ActivityThread
    {
        // The activity on screen.
        public static Activity Current { get; private set; }

        // The app's activity: the Activity subclass marked [Activity] (the MainLauncher one if several).
        public static Type FindActivity(Assembly assembly)
        {
            Type[] found = assembly.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute>() != null).ToArray();
            return found.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>().MainLauncher) ?? found.FirstOrDefault()
                ?? throw new InvalidOperationException("No [Activity] class in " + assembly.GetName().Name);
        }

        // Launches the activity as Android does: a new instance, OnCreate(null), OnStart, OnResume.
        public static Activity Start(Type activityType) => UIDispatcher.Invoke(() =>
        {
            if (!s_hooked)
            {
                s_hooked = true;
                UIDispatcher.UnhandledException += OnUnhandledException;
            }
            var activity = (Activity)Activator.CreateInstance(activityType);
            Current = activity;
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            return activity;
        });

        static bool s_hooked;

        // An exception that escapes to the main loop: AndroidEnvironment.UnhandledExceptionRaiser, and printed (the app goes on, where Android would close it).
        static void OnUnhandledException(object sender, Exception e)
        {
            Android.Runtime.AndroidEnvironment.Raise(e);
            Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
        }

        // The app goes to the background (home key, screen off) and comes back.
        public static void Pause() => UIDispatcher.Invoke(() => Current?.PerformPause());
        public static void Resume() => UIDispatcher.Invoke(() => Current?.PerformResume());

        // An intent for the running single-instance activity (a notification tap).
        public static void NewIntent(Intent intent) => UIDispatcher.Invoke(() =>
        {
            Current?.PerformNewIntent(intent);
        });
    }
}
