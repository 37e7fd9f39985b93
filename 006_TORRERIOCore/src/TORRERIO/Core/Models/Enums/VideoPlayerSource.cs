namespace TORRERIO.Core.Models.Enums
{
    /// <summary>
    /// Where the video player takes its video from.
    /// </summary>
    public enum VideoPlayerSource
    {
        /// <summary>
        /// The values count from 0: Url is 0, LocalFile is 1 and Resource is 2.
        /// </summary>
        Url,
        LocalFile,
        Resource
    }
}
