/*
 * Holds one image source for a preview screen and raises an ImagePath change notification when it
 * is replaced.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.ViewModels
{
    [Preserve(AllMembers = true)]
    public class ImagePreviewViewModel : BaseViewModel
    {
        #region Fileds
        private ImageSource imagePath;
        #endregion

        #region Constructor
        /// <summary>
        /// The constructor assigns through the property setter, so a change notification is raised
        /// even during construction.
        /// </summary>
        public ImagePreviewViewModel(ImageSource imagePath)
        {
            ImagePath = imagePath;
        }
        #endregion
        #region Properties
        public ImageSource ImagePath
        {
            get
            {
                return imagePath;
            }
            set
            {
                imagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }
        #endregion
    }
}
