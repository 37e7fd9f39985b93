/*
 * Display model for an entry with text fields, an image name, a timestamp and a background colour.
 */
using System;
using Xamarin.Forms.Internals;

namespace ZaltaTo.TORRERIO.Models
{
    [Preserve(AllMembers = true)]
    public class Item
    {
        public Item()
        {
            // Defaults: the current UTC time and a white background.
            Time = DateTime.UtcNow;
            BackgroundColor = "white";
        }

        public string Id { get; set; }
        public string Text { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public DateTime Time { get; set; }
        public string ImageName { get; set; }
        public string RecordedTime
        {
            get
            {
                // Month/day/two-digit year, then 24-hour time without a leading hour zero, e.g.
                // 9:05:02; it shows the stored value, which is UTC by default.
                return string.Format("{0:MM/dd/yy H:mm:ss}", Time);
            }
        }

        public string BackgroundColor { get; set; }

    }
}
