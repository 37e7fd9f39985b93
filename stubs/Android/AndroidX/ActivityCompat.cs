// Stand-in for Xamarin.Android (not served here): AndroidX.Core.App.ActivityCompat.RequestPermissions; the device grants at once and answers through OnRequestPermissionsResult.
using System.Linq;
using Android.App;
using Android.Content.PM;

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Permission[] results = permissions.Select(p => Permission.Granted).ToArray();
            Xamarin.Forms.Internals.UIDispatcher.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}
