using GarviTec.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.Models
{
    /// <summary>
    /// A video of a narrative, with its thumbnail and length.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class Video : BaseModel
    {
        /// <summary>
        /// These auto-properties raise no change notification, so their values should be set before
        /// the item is bound.
        /// </summary>
        public string Name { get; set; }

        public string Path { get; set; }

        public ImageSource Thumbnail { get; set; }

        public string VideoTimeSpan { get; set; }

        public string Caption { get; set; }
    }
}
