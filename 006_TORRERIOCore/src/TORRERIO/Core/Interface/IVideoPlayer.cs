/*
 * Contract with one method that plays a video from a file path.
 */
namespace TORRERIO.Core.Interface
{
    public interface IVideoPlayer
    {
        void PlayVideo(string filePath);
    }
}
