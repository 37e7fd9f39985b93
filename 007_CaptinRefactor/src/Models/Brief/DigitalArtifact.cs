using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using Xamarin.Forms.Internals;

namespace Models.Brief
{
    /// <summary>
    /// Preserve(AllMembers) stops the Xamarin linker from stripping members that are only reached
    /// by reflection, such as the JSON-serialized properties here.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class DigitalArtifact : ZaltaTo.Captin.Models.BaseModel
    {
        /// <summary>
        /// The URI
        /// </summary>
        private string uri;

        /// <summary>
        /// The caption
        /// </summary>
        private string caption;

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalArtifact" /> class.
        /// </summary>
        public DigitalArtifact()
        {
            // Every instance starts with a fresh non-empty Id and the construction time, even when
            // built without Create.
            Id = Guid.NewGuid();
            CreatedUTC = DateTime.UtcNow;
        }

        /// <summary>
        /// The name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        /// <value>
        /// The caption.
        /// </value>
        public string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
                // The notification is raised after the field is set, so handlers read the new
                // value. It fires even when the value is unchanged.
                OnPropertyChanged(nameof(Caption));
            }
        }

        /// <summary>
        /// Gets or sets the URI.
        /// </summary>
        /// <value>
        /// The URI.
        /// </value>
        public string Uri
        {
            get
            {
                return this.uri;
            }
            set
            {
                this.uri = value;
                OnPropertyChanged(nameof(Uri));
            }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>
        /// The date.
        /// </value>
        public DateTime CreatedUTC { get; set; }

        public int Index { get; set; }

        public string FileType { get; set; }

        public string ThumnailUri { get; set; }

        public string VideoTimeSpan { get; set; }

        public bool IsAccessSignatureApplied { get; set; }


        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static DigitalArtifact Create(string name, string caption, string path)
        {
            // Create assigns Id and CreatedUTC again, replacing the constructor's values. Uri
            // keeps the path exactly as passed.
            DigitalArtifact artifact = new DigitalArtifact()
            {
                Id = Guid.NewGuid(),
                Name = name,
                Caption = caption,
                Uri = path,
                CreatedUTC = DateTime.UtcNow
            };
            // File.Exists returns false for a null, empty, remote or missing path. In that case
            // Size stays 0, FileType and EditedDateTime stay null, and CreatedUTC is the creation
            // time of the object.
            if (File.Exists(path))
            {
                var fileInfo = new FileInfo(path);
                artifact.Size = fileInfo.Length;
                // The file's own timestamps replace the object's creation time.
                artifact.CreatedUTC = fileInfo.CreationTimeUtc;
                artifact.EditedDateTime = fileInfo.LastWriteTimeUtc;
                // Extension includes the leading dot, for example ".jpg", and is empty when the
                // file name has none.
                artifact.FileType = fileInfo.Extension;
            }
            return artifact;
        }
    }
}
