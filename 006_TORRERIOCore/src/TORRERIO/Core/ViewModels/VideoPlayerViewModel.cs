using GarviTec.ViewModels;
using TORRERIO.Core.Helper;
using TORRERIO.Core.Models.Enums;
using System;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.ViewModels
{
    /// <summary>

    /// This class holds the video player properties and methods

    /// </summary>

    [Preserve(AllMembers = true)]
    public class VideoPlayerViewModel : BaseViewModel
    {

        #region Properties

        #region Private Properties
        /// <summary>
        /// Backing field for VideoSourcePath. It stays null until a recognised source type is
        /// given.
        /// </summary>
        private VideoSource videoSourcePath;
        #endregion

        #endregion

        #region Public Constructor

        /// <summary>

        /// This constructor initializes all the class variables

        /// </summary>

        /// <param name="VideoSource">Holds the video source name</param>

        /// <param name="SourcePath">Holds the video path name</param>

        public VideoPlayerViewModel(string VideoSource, string SourcePath)
        {
            // VideoSource must equal an enum member name exactly, case included. If it matches
            // none, VideoSourcePath stays null.
            if (VideoPlayerSource.Url.ToString() == VideoSource)
            {
                //  Attachment Url

                VideoSourcePath = new UriVideoSource { Uri = SourcePath };

            }
            else if (VideoPlayerSource.LocalFile.ToString() == VideoSource)
            {
                //  Local file path
                VideoSourcePath = new FileVideoSource { File = SourcePath };
            }

            else if (VideoPlayerSource.Resource.ToString() == VideoSource)
            {

                //  Resource path

                VideoSourcePath = new ResourceVideoSource { Path = SourcePath };
            }
        }


        #endregion

        #region Public Properties

        /// <summary>

        /// This property is used to bind the source of video

        /// </summary>

        public VideoSource VideoSourcePath
        {
            get => videoSourcePath;
            set
            {
                videoSourcePath = value;
                // This string must match the property name for bindings to refresh. The event
                // fires on every set, even when the value is unchanged.
                OnPropertyChanged("VideoSourcePath");
            }
        }
        #endregion
    }
}
