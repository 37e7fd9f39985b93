using System;
using Xamarin.Forms.Internals;

namespace GarviTec
{
    /// <summary>
    /// The signed-in officer's session, as the GarviTec screens read it.
    /// </summary>
    [Preserve(AllMembers = true)]
    public static class TorrerioData
    {
        /// <summary>
        /// Static session values, Guid.Empty and null until something assigns them.
        /// </summary>
        public static Guid AgentId { get; set; }

        public static string AuthToken { get; set; }

        /// <summary>
        /// Guid.Empty means no incident is assigned; BriefViewModel.GetBriefs tests for it.
        /// </summary>
        public static Guid IncidentId { get; set; }

        /// <summary>
        /// Whether the app is in the foreground (the Android head sets App.IsAppAwake)
        /// </summary>
        public static bool IsAppAwake => ZaltaTo.TORRERIO.App.IsAppAwake;

        /// <summary>
        /// How many items a list loads at a time
        /// </summary>
        public static int LoadItemCount => 10;

        /// <summary>
        /// The places service's address and key: the settings TORRERIO_GOOGLE_API and TORRERIO_GOOGLE_API_KEY
        /// </summary>
        public static string GoogleAPIBaseAddress => Environment.GetEnvironmentVariable("TORRERIO_GOOGLE_API") ?? "http://127.0.0.1:5081/";

        /// <summary>
        /// Empty when the setting is absent, never null.
        /// </summary>
        public static string GoogleAPIKey => Environment.GetEnvironmentVariable("TORRERIO_GOOGLE_API_KEY") ?? string.Empty;

        /// <summary>
        /// The radius, in metres, around the officer in which places are searched
        /// </summary>
        public static double MapDistanceRadius => 5000;
    }
}
