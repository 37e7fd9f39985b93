// Stand-in for Microsoft.AppCenter (not served here): AppCenter.Start accepts the secret and services and starts nothing.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// Starts no service in this stub, unlike App Center, which starts each service it is
        /// given.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}
