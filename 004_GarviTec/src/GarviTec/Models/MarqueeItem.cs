/*
 * A bindable item for a marquee display, carrying the text, its colors, an optional image, the
 * brief it belongs to and its creation time. Every setter raises PropertyChanged with its own
 * property name, even when the value has not changed.
 */
using GarviTec.Interface;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace GarviTec.Models
{
    public class MarqueeItem : IMarqueeItem
    {
        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, unlike in the base model classes, so outside code can raise change events for
        /// any property name.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        #endregion

        /// <summary>
        /// The defaults make the item usable before anything is set: a clear background, black
        /// text, empty text and an empty BriefID.
        /// </summary>
        private Color backgroundColor = Color.Transparent;
        public Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// Stays Guid.Empty until a brief id is assigned.
        /// </summary>
        private Guid briefID = Guid.Empty;

        public Guid BriefID
        {
            get
            {
                return briefID;
            }
            set
            {
                briefID = value;
                OnPropertyChanged("BriefID");
            }
        }

        /// <summary>
        /// Backs MarqueeImageUri; it starts as null, unlike marqueeText, which starts empty.
        /// </summary>
        private string marqueeImage;

        public string MarqueeImageUri
        {
            get
            {
                return marqueeImage;
            }
            set
            {
                marqueeImage = value;
                OnPropertyChanged("MarqueeImageUri");
            }
        }

        private string marqueeText = "";

        public string MarqueeText
        {
            get
            {
                return marqueeText;
            }
            set
            {
                marqueeText = value;
                OnPropertyChanged("MarqueeText");
            }
        }

        private Color textColor = Color.Black;
        public Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
                OnPropertyChanged("TextColor");
            }
        }

        /// <summary>
        /// Set from DateTime.Now when the item is constructed, so it holds local time, not UTC.
        /// </summary>
        private DateTime created = DateTime.Now;
        public DateTime Created
        {
            get
            {
                return created;
            }
            set
            {
                created = value;
                OnPropertyChanged("Created");
            }
        }
    }
}
