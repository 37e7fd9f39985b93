using Xamarin.Essentials;
using ZaltaTo.Captin.Infrastructure.Helper;
using ZaltaTo.TORRERIO.Droid.Services;

[assembly: Xamarin.Forms.Dependency(typeof(ReadImagesVideoPermission))]
namespace ZaltaTo.TORRERIO.Droid.Services
{
    /// <summary>
    /// The permission to read the device's images and videos, which Android 13 (API level 33) splits from the storage permission.
    /// </summary>
    public class ReadImagesVideoPermission : Permissions.BasePlatformPermission, IReadImagesVideoPermission
    {
        /// <summary>
        /// Both entries are runtime permissions (true), so the user is asked for images and videos
        /// together when the permission is requested.
        /// </summary>
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new (string, bool)[]
        {
            ("android.permission.READ_MEDIA_IMAGES", true),
            ("android.permission.READ_MEDIA_VIDEO", true),
        };
    }
}
