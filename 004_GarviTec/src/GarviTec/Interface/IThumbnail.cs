using Xamarin.Forms;

namespace GarviTec.Interface
{
    /// <summary>
    /// A video's thumbnail and length (implemented by the platform head).
    /// </summary>
    public interface IThumbnail
    {
        /// <summary>
        /// isLocal is optional and is false when a caller leaves it out.
        /// </summary>
        ImageSource GetThumbNail(string uri, bool isLocal = false);
        string GetVideoLength(string uri);
    }
}
