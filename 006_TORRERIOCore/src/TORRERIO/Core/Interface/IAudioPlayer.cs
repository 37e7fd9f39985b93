/*
 * Audio playback contract: play a file path, pause, stop, and report play time and completion.
 */
namespace TORRERIO.Core.Interface
{
    public interface IAudioPlayer
    {
        void PlayAudio(string filePath);

        void Pause();

        void Stop();

        string GetCurrentPlayTime();

        bool CheckFinishedPlayingAudio();

    }
}
