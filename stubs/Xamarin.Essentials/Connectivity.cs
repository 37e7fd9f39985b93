// Stand-in for Xamarin.Essentials (not served here): Connectivity always answers that the Internet is reachable.
namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        Internet = 4,
    }

    public static class Connectivity
    {
        /// <summary>
        /// Always Internet here; Xamarin.Essentials reports the device's actual access.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }
}
