// Stand-in for Xamarin.Android (not served here): Android.OS.Build.VERSION, this device answers Android 13 (API level 33).
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}
