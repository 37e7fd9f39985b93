using Xamarin.Forms.Internals;

namespace TORRERIO.Core.Helper
{
    /// <summary>
    /// Where the video player's video comes from.
    /// </summary>
    [Preserve(AllMembers = true)]
    public abstract class VideoSource
    {
    }

    /// <summary>
    /// A video at an address (an attachment).
    /// </summary>
    [Preserve(AllMembers = true)]
    public class UriVideoSource : VideoSource
    {
        /// <summary>
        /// The address the video plays from.
        /// </summary>
        public string Uri { get; set; }
    }

    /// <summary>
    /// A video file on the device.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class FileVideoSource : VideoSource
    {
        /// <summary>
        /// The path of a file on the device.
        /// </summary>
        public string File { get; set; }
    }

    /// <summary>
    /// A video shipped with the app.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ResourceVideoSource : VideoSource
    {
        /// <summary>
        /// The path of a video shipped with the app.
        /// </summary>
        public string Path { get; set; }
    }
}
