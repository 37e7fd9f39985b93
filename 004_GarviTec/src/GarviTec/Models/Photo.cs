/*
 * A bindable photo entry with an image source, path, caption, name and narrative image. Only
 * NarrativeImage raises PropertyChanged, so changes to the other properties after binding do not
 * reach the view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Models
{
    [Preserve(AllMembers = true)]
    public class Photo : BaseModel
    {
        public ImageSource PhotoImageSource { get; set; }

        private string narrativeImage;
        public string NarrativeImage
        {
            get
            {
                return narrativeImage;
            }
            set
            {
                narrativeImage = value;
                OnPropertyChanged("NarrativeImage");
            }
        }

        public string Path { get; set; }
        public string Caption { get; set; }

        public string Name { get; set; }
    }
}
