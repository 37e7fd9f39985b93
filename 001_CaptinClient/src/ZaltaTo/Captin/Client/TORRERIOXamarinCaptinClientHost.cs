/*
 * Reports the network as connected only when Xamarin.Essentials says full internet access is
 * available.
 */
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client
{
    [Preserve(AllMembers = true)]
    public class TORRERIOXamarinCaptinClientHost : ICaptinClientHost
    {
        public bool IsNetworkConnected()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }
    }
}
