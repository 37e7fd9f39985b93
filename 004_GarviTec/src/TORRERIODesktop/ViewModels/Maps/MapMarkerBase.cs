/*
 * A Syncfusion map marker extended with an Id, a display name, an image path, a text color and a
 * visibility flag. Each property with a backing field raises OnPropertyChanged with its own name
 * so bound marker templates update. New markers start as markers, with red text, and visible.
 */
using System;
using Syncfusion.SfMaps.XForms;
using Xamarin.Forms;

namespace TORRERIODesktop.ViewModels.Maps
{
    public class MapMarkerBase : MapMarker
    {
        private bool isMarker = true;
        private Color color = Color.Red;
        private string displayName;
        private string imagePath;
        private bool isVisible = true;

        /// <summary>
        /// Untyped slot that subclasses can override to carry what the marker stands for.
        /// </summary>
        public virtual object MarkerBaseType { get; set; }

        public Guid MarkerId { get; set; }

        public bool IsMarker
        {
            get => this.isMarker;
            set
            {
                this.isMarker = value;
                this.OnPropertyChanged("IsMarker");
            }
        }

        public string DisplayName
        {
            get => this.displayName;
            set
            {
                this.displayName = value;
                this.OnPropertyChanged("DisplayName");
            }
        }

        public string ImagePath
        {
            get => this.imagePath;
            set
            {
                this.imagePath = value;
                this.OnPropertyChanged("ImagePath");
            }
        }

        public Color TextColor
        {
            get => this.color;
            set
            {
                this.color = value;
                this.OnPropertyChanged("TextColor");
            }
        }

        public bool Isvisible
        {
            get => this.isVisible;
            set
            {
                this.isVisible = value;
                // The notification name keeps the property's own spelling so bindings to Isvisible
                // are refreshed.
                this.OnPropertyChanged("Isvisible");
            }
        }
    }
}
