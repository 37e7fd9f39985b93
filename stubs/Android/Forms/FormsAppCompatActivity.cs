// Stand-in for Xamarin.Android (not served here): Xamarin.Forms.Platform.Android.FormsAppCompatActivity (LoadApplication starts the screen stand-in and the pages' renderers; the lifecycle reaches the Application) and Xamarin.Forms.Forms.Init.
using System;
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        global::Xamarin.Forms.Application _application;
        bool _started;
        bool _paused;

        // Layout resources of the tab bar and toolbar (nothing is inflated).
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(global::Xamarin.Forms.Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            global::Xamarin.Forms.Application.Current = application;
            application.PageAppearing += (s, page) => Platform.CreateRenderer(page, this);
            global::Android.Screen.Show(application);
        }

        // Application.OnStart once, OnSleep on pause (Properties are saved), OnResume when it comes back.
        protected override void OnStart()
        {
            base.OnStart();
            if (_application != null && !_started)
            {
                _started = true;
                _application.SendStart();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
                _application?.SendResume();
            _paused = false;
        }
    }
}

namespace Xamarin.Forms
{
    // Android-only in the real library (Xamarin.Forms.Platform.Android.dll): Init and SetFlags.
    public static class Forms
    {
        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
        }

        public static void SetFlags(params string[] flags)
        {
        }
    }
}
