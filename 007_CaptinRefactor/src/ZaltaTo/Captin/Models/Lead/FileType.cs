/*
 * Kinds of attached file, where Text and VOICE_NOTE are aliases with the same values and
 * Description text as Notes and Audio, so they compare equal to those members.
 */
using System.ComponentModel;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Lead
{
    public enum FileType
    {
        [Description("Video")]
        Video,
        [Description("Audio")]
        Audio,
        [Description("Photo")]
        Photo,
        [Description("Notes")]
        Notes,
        [Description("Notes")]
        Text = Notes,
        [Description("Audio")]
        VOICE_NOTE = Audio
    }
}
