// Stand-in for Xamarin.Forms.GoogleMaps (not served here): the Android Init MainActivity calls; there is no map SDK to start.
using Android.App;
using Android.OS;

namespace Xamarin
{
    public static class FormsGoogleMaps
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
