// Stand-in for Xamarin.Android (not served here): Android.App.Activity, the base of the app's activity (members come with the screen stand-in).
namespace Android.App
{
    public class Activity
    {
    }
}
