// Stand-in for Xamarin.Android (not served here): Android.Content.Intent, the message a notification tap delivers to the activity.
using System;

namespace Android.Content
{
    public class Intent
    {
        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }

        // Null until an extra is put, as on Android.
        public Android.OS.Bundle Extras { get; private set; }

        public Intent PutExtra(string name, string[] value)
        {
            (Extras ??= new Android.OS.Bundle()).PutStringArray(name, value);
            return this;
        }
    }
}
