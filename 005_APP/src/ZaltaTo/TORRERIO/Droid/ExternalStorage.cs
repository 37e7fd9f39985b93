using TORRERIO.Core.Interface;
using ZaltaTo.TORRERIO.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(ExternalStorage))]
namespace ZaltaTo.TORRERIO.Droid
{
    /// <summary>
    /// The device's shared storage folder of a kind ("Movies", "Pictures", ...), where the camera app keeps what it takes.
    /// </summary>
    public class ExternalStorage : IExternalStorage
    {
        /// <summary>
        /// type goes to Android as is and should be one of its public directory names, e.g.
        /// "Pictures".
        /// </summary>
        public string GetPath(string type = null)
        {
            return Android.OS.Environment.GetExternalStoragePublicDirectory(type).AbsolutePath;
        }
    }
}
