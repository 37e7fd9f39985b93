using System.Collections.Generic;
using GarviTec.Models;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.Models
{
    /// <summary>
    /// One day of the officer's notes: the narrative texts and the videos, photos and audio files added that day.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class Notes : BaseModel
    {
        /// <summary>
        /// Gets or sets the day, as "MMMM dd yyyy".
        /// </summary>
        public string Date { get; set; }

        public List<string> NarrativeNotes { get; set; }

        public List<Photo> Photos { get; set; }

        public List<Audio> Audios { get; set; }

        public List<Video> Videos { get; set; }

        /// <summary>
        /// Each Is...Visible is false for a null list as well as an empty one; the values are
        /// computed and raise no change, so setting a list after binding does not refresh them.
        /// </summary>
        public bool IsNotesVisible => NarrativeNotes != null && NarrativeNotes.Count > 0;

        public bool IsPhotosVisible => Photos != null && Photos.Count > 0;

        public bool IsAudioVisible => Audios != null && Audios.Count > 0;

        public bool IsVideoVisible => Videos != null && Videos.Count > 0;
    }
}
