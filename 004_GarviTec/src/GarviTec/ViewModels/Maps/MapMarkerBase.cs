/*
 * Base class for the app's map markers on top of the Syncfusion MapMarker, adding a display name,
 * image path, text color, visibility and a marker flag that each raise PropertyChanged when set.
 * Subclasses override MarkerBaseType to receive their domain object and fill these values from it.
 * They may also override BlinkNeeded and BlinkMarker, which do nothing here.
 */
using System;
using Syncfusion.SfMaps.XForms;
using Xamarin.Forms;

namespace GarviTec.ViewModels.Maps
{
    public class MapMarkerBase : MapMarker
    {
        #region Fields
        private bool isMarker = true;
        private string displayName;
        private String imagePath;
        /// <summary>
        /// Markers start red, visible and flagged as markers unless changed.
        /// </summary>
        private Color color = Color.Red;
        private bool isVisible = true;
        #endregion
        

        #region Properties
        public virtual object MarkerBaseType { get; set; }
        /// <summary>
        /// Id of the object the marker stands for, filled in by subclasses from that object.
        /// </summary>
        public Guid MarkerId { get; set; }
        public bool IsMarker
        {
            set
            {
                isMarker = value;
                OnPropertyChanged("IsMarker");
            }
            get
            {
                return isMarker;
            }
        }
        public string DisplayName
        {
            get => displayName;
            set
            {
                displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }  // Content name displayed into the map.

        public string ImagePath
        {
            get => imagePath;
            set
            {
                imagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }  // path to the image or gif file.

        public Color TextColor
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
                OnPropertyChanged("TextColor");
            }
        }  // color of the text or the point on the map.

        public bool IsVisible
        {
            get => isVisible;
            set
            {
                isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }  // visibility of the point on the map.
        
        #endregion

        #region methods
        /// <summary>
        /// Base markers never blink; subclasses such as OfficerMarker override both methods.
        /// </summary>
        public virtual bool BlinkNeeded() => false;

        public virtual void BlinkMarker() { }
        #endregion

    }
}
