// Stand-in for Xamarin.Android (not served here): Android.Media.MediaPlayer, the speaker. Nothing is heard: the player keeps its state
// (source, playing or paused, position by the clock) and completes when a WAV source's length has passed (a second for other sources).
using System;
using System.IO;

namespace Android.Media
{
    public class MediaPlayer
    {
        string _source;
        TimeSpan _played;
        DateTime? _since;
        bool _completed;

        public event EventHandler Completion;

        public string DataSource => _source;

        public void SetDataSource(string path)
        {
            _source = path;
            _played = TimeSpan.Zero;
            _since = null;
            _completed = false;
        }

        public void Prepare()
        {
            if (_source == null)
                throw new InvalidOperationException("setDataSource was not called");
        }

        public void Start()
        {
            if (_since == null)
                _since = DateTime.UtcNow;
            _completed = false;
            Console.WriteLine($"(the speaker plays {_source})");
        }

        public void Pause()
        {
            _played = Elapsed;
            _since = null;
        }

        /// <summary>
        /// Unlike Android, which needs Prepare again after Stop before Start, Start here plays
        /// again from zero at once.
        /// </summary>
        public void Stop()
        {
            _played = TimeSpan.Zero;
            _since = null;
        }

        public void Reset() => SetDataSource(null);

        /// <summary>
        /// Release only resets, so the player stays usable afterwards, unlike Android, where a
        /// released player cannot be used again.
        /// </summary>
        public void Release() => Reset();

        public bool IsPlaying
        {
            get
            {
                CheckCompleted();
                return _since != null;
            }
        }

        // Milliseconds, as Android gives them.
        public int CurrentPosition
        {
            get
            {
                CheckCompleted();
                return (int)Elapsed.TotalMilliseconds;
            }
        }

        public int Duration => (int)Length.TotalMilliseconds;

        TimeSpan Elapsed => _played + (_since == null ? TimeSpan.Zero : DateTime.UtcNow - _since.Value);

        // A local WAV's length from its header; a second for anything else.
        TimeSpan Length
        {
            get
            {
                try
                {
                    if (_source != null && File.Exists(_source) && _source.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
                    {
                        using var reader = new BinaryReader(File.OpenRead(_source));
                        reader.BaseStream.Seek(28, SeekOrigin.Begin);
                        int bytesPerSecond = reader.ReadInt32();
                        return TimeSpan.FromSeconds((double)(reader.BaseStream.Length - 44) / Math.Max(1, bytesPerSecond));
                    }
                }
                catch (IOException)
                {
                }
                return TimeSpan.FromSeconds(1);
            }
        }

        /// <summary>
        /// Completion fires only here, when IsPlaying or CurrentPosition is read after the length
        /// has passed, whereas Android raises it by itself when playback ends.
        /// </summary>
        void CheckCompleted()
        {
            if (_since != null && Elapsed >= Length)
            {
                _played = Length;
                _since = null;
                _completed = true;
                Completion?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
