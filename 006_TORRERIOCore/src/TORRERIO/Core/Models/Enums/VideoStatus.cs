namespace TORRERIO.Core.Models.Enums
{
    /// <summary>
    /// The state of the video player.
    /// </summary>
    public enum VideoStatus
    {
        /// <summary>
        /// NotReady is 0 and is the video player's starting Status.
        /// </summary>
        NotReady,
        Playing,
        Paused
    }
}
