using System.Threading.Tasks;
using Xamarin.Essentials;

namespace ZaltaTo.Captin.Infrastructure.Helper
{
    /// <summary>
    /// The platform's permission to read the device's images and videos (DependencyService).
    /// </summary>
    public interface IReadImagesVideoPermission
    {
        /// <summary>
        /// CheckStatusAsync reads the current status. RequestAsync is the call meant to ask the
        /// user.
        /// </summary>
        Task<PermissionStatus> CheckStatusAsync();

        Task<PermissionStatus> RequestAsync();
    }
}
