/*
 * Reports network availability on Windows by calling the wininet InternetGetConnectedState
 * function and returning its result; the connection-type flags it writes to val are discarded.
 */
using System.Runtime.InteropServices;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client
{
    [Preserve(AllMembers = true)]
    public class SimulationCaptainClientHost : ICaptinClientHost
    {
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);
        public bool IsNetworkConnected()
        {
            int val;
            bool result = InternetGetConnectedState(out val, 0);

            return result;
        }
    }
}
