// Stand-in for Xamarin.Android (not served here): Android.Content.Intent, the message a notification's action delivers to the activity.
using System;

namespace Android.Content
{
    public class Intent
    {
        // An intent for the activity of that type (the app's single-instance activity gets it through OnNewIntent).
        public Intent(Context packageContext, Type type)
        {
        }

        public string Action { get; private set; }

        // Null until an extra is put, as on Android.
        public Android.OS.Bundle Extras { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            (Extras ??= new Android.OS.Bundle()).PutStringArray(name, value);
            return this;
        }
    }
}
