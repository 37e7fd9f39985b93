using System.Threading.Tasks;

namespace GarviTec.Interface
{
    /// <summary>
    /// The device's location settings (implemented by the platform head).
    /// </summary>
    public interface ILocationSettings
    {
        bool IsGPSAvailable();
        void OpenSettings();
        /// <summary>
        /// Awaitable, unlike OpenSettings; the name ties it to iOS.
        /// </summary>
        Task OpenSettingsOniOS();
    }
}
