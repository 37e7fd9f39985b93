/*
 * One MediaPlayer is kept per note: playing the same path again reuses it, and a pause followed by
 * PlayAudio resumes it.
 */
using System;
using Android.Media;
using TORRERIO.Core.Interface;
using ZaltaTo.TORRERIO.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(AudioPlayer))]
namespace ZaltaTo.TORRERIO.Droid
{
    /// <summary>
    /// Plays a voice note (a local file or a signed blob URL) on the speaker; playing the paused note again resumes it.
    /// </summary>
    public class AudioPlayer : IAudioPlayer
    {
        private MediaPlayer player;

        private string source;

        private bool isFinished;

        public void PlayAudio(string filePath)
        {
            // A new path, or no player after Stop, releases the old player and prepares a new one
            // synchronously before it starts.
            if (player == null || source != filePath)
            {
                player?.Release();
                player = new MediaPlayer();
                // The Completion handler is the only place that sets isFinished to true.
                player.Completion += (sender, e) => isFinished = true;
                player.SetDataSource(filePath);
                player.Prepare();
                source = filePath;
            }

            // Cleared on every start, so a replayed or resumed note does not count as finished.
            isFinished = false;
            player.Start();
        }

        public void Pause()
        {
            player?.Pause();
        }

        public void Stop()
        {
            if (player != null)
            {
                player.Stop();
                player.Release();
                player = null;
                source = null;
            }
        }

        public string GetCurrentPlayTime()
        {
            // With no player the time is zero and shows as "00:00"; 83500 ms shows as "01:23".
            return string.Format("{0:mm\\:ss}", TimeSpan.FromMilliseconds(player?.CurrentPosition ?? 0));
        }

        public bool CheckFinishedPlayingAudio()
        {
            // After Stop the note counts as finished; a paused note does not, because isFinished
            // is still false.
            return player == null || (!player.IsPlaying && isFinished);
        }
    }
}
