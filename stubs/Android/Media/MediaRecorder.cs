// Stand-in for Xamarin.Android (not served here): Android.Media.MediaRecorder, the microphone. Nothing is heard: Stop writes the
// recording to the output file as a small WAV of silence as long as the time spent recording (at most a minute).
using System;
using System.IO;

namespace Android.Media
{
    public enum AudioSource
    {
        Mic = 1,
    }

    public enum OutputFormat
    {
        Default = 0,
    }

    public enum AudioEncoder
    {
        Default = 0,
    }

    public class MediaRecorder
    {
        const int SampleRate = 8000;

        string _outputFile;
        TimeSpan _recorded;
        DateTime? _since;

        /// <summary>
        /// The source, format and encoder are ignored, and Stop writes the same 8 kHz 8-bit WAV
        /// whatever they are, whereas Android records in the chosen format.
        /// </summary>
        public void SetAudioSource(AudioSource source)
        {
        }

        public void SetOutputFormat(OutputFormat format)
        {
        }

        public void SetAudioEncoder(AudioEncoder encoder)
        {
        }

        public void SetOutputFile(string path) => _outputFile = path;

        public void Prepare()
        {
            if (_outputFile == null)
                throw new InvalidOperationException("setOutputFile was not called");
        }

        public void Start()
        {
            _recorded = TimeSpan.Zero;
            _since = DateTime.UtcNow;
        }

        public void Pause()
        {
            if (_since != null)
                _recorded += DateTime.UtcNow - _since.Value;
            _since = null;
        }

        public void Resume() => _since = DateTime.UtcNow;

        /// <summary>
        /// This runs even without Start, writing a one-sample file, whereas Android throws when
        /// Stop is called before Start.
        /// </summary>
        public void Stop()
        {
            Pause();
            int samples = (int)(Math.Min(_recorded.TotalSeconds, 60) * SampleRate) + 1;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_outputFile)));
            using (var writer = new BinaryWriter(File.Create(_outputFile)))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + samples);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(SampleRate);
                writer.Write(SampleRate);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write("data".ToCharArray());
                writer.Write(samples);
                writer.Write(FillSilence(samples));
            }
        }

        static byte[] FillSilence(int samples)
        {
            var data = new byte[samples];
            Array.Fill(data, (byte)128);
            return data;
        }

        public void Reset()
        {
            _outputFile = null;
            _recorded = TimeSpan.Zero;
            _since = null;
        }

        public void Release() => Reset();
    }
}
