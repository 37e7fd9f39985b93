using GarviTec.Models;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.Models
{
    /// <summary>
    /// An audio file of a narrative, with its play state.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class Audio : BaseModel
    {
        private string currentAudioPosition;
        /// <summary>
        /// This starts as true, so a new audio shows its play button and not the pause button.
        /// </summary>
        private bool isPlayVisible = true;

        public string AudioName { get; set; }

        public string AudioURL { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the played time shown while the audio plays.
        /// </summary>
        public string CurrentAudioPosition
        {
            get { return currentAudioPosition; }
            set
            {
                currentAudioPosition = value;
                // The change is raised on every set, even when the value is the same.
                OnPropertyChanged(nameof(CurrentAudioPosition));
            }
        }

        /// <summary>
        /// Gets or sets whether the play button shows (the audio is not playing).
        /// </summary>
        public bool IsPlayVisible
        {
            get { return isPlayVisible; }
            set
            {
                isPlayVisible = value;
                OnPropertyChanged(nameof(IsPlayVisible));
                // IsPauseVisble is derived from isPlayVisible, so its change is raised here as
                // well; without this the pause button and position would not update.
                OnPropertyChanged(nameof(IsPauseVisble));
            }
        }

        /// <summary>
        /// Gets whether the pause button and the position show (the audio is playing).
        /// </summary>
        public bool IsPauseVisble => !isPlayVisible;
    }
}
