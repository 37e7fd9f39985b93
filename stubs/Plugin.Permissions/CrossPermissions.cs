// Stand-in for Plugin.Permissions (not served here): CrossPermissions and the permission classes; checks and requests answer Granted.
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsImplementation();
    }

    sealed class PermissionsImplementation : IPermissions
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
        /// <summary>
        /// No system prompt is shown, whereas the plugin asks the user and returns their answer.
        /// </summary>
        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
    }

    public abstract class BasePermission
    {
    }

    public class CameraPermission : BasePermission
    {
    }

    public class LocationPermission : BasePermission
    {
    }

    public class MicrophonePermission : BasePermission
    {
    }

    public class PhotosPermission : BasePermission
    {
    }

    public class StoragePermission : BasePermission
    {
    }
}
