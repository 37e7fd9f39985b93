/*
 * Pause and resume keep one MediaRecorder and one file, and StopRecord hands back that file's
 * path. The path outlives the recorder, so ResetRecord can still delete a stopped recording.
 */
using System;
using System.IO;
using Android.Media;
using TORRERIO.Core.Interface;
using ZaltaTo.TORRERIO.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(AudioRecorder))]
namespace ZaltaTo.TORRERIO.Droid
{
    /// <summary>
    /// Records a voice note with the microphone into the app's folder; a paused recording goes on where it stopped.
    /// </summary>
    public class AudioRecorder : IRecord
    {
        private MediaRecorder recorder;

        private string filePath;

        private bool isPaused;

        public void StartRecord()
        {
            // A paused recorder resumes into the same file instead of starting a new one.
            if (recorder != null && isPaused)
            {
                recorder.Resume();
                isPaused = false;
                return;
            }

            // The file name carries the start time to the second, in the app's documents folder.
            filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Record_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".wav");
            recorder = new MediaRecorder();
            // MediaRecorder needs this order: source, output format, encoder and output file, then
            // Prepare and Start; any other order throws.
            recorder.SetAudioSource(AudioSource.Mic);
            recorder.SetOutputFormat(OutputFormat.Default);
            recorder.SetAudioEncoder(AudioEncoder.Default);
            recorder.SetOutputFile(filePath);
            recorder.Prepare();
            recorder.Start();
            isPaused = false;
        }

        public void PauseRecord()
        {
            if (recorder != null && !isPaused)
            {
                recorder.Pause();
                isPaused = true;
            }
        }

        /// <summary>
        /// Returns null when nothing was started; otherwise it stops the recording, even a paused
        /// one, and returns its path.
        /// </summary>
        public string StopRecord()
        {
            if (recorder == null)
            {
                return null;
            }

            recorder.Stop();
            recorder.Release();
            recorder = null;
            isPaused = false;
            return filePath;
        }

        public void ResetRecord()
        {
            if (recorder != null)
            {
                recorder.Reset();
                recorder.Release();
                recorder = null;
            }

            isPaused = false;
            // filePath is not cleared when recording stops, so this deletes the last recording
            // even after StopRecord.
            if (filePath != null && File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }
    }
}
