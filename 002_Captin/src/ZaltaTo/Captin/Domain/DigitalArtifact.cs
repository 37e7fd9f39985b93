/*
 * Describes one stored file by name, caption, path, size, type and optional thumbnail and video
 * length. Create builds an instance and fills in file metadata from disk when the path points to
 * an existing file.
 */
namespace ZaltaTo.Captin.Domain
{
    using System;
    using System.IO;

    public class DigitalArtifact : BaseEntity<Guid>
    {
        public DigitalArtifact()
        {
            this.CreatedDateTime = DateTime.UtcNow;
        }

        public String Name { get; set; }

        public String Caption { get; set; }

        public String Uri { get; set; }

        public long Size { get; set; }

        public DateTime CreatedUTC { get; set; }

        public String FileType { get; set; }

        public String ThumnailUri { get; set; }

        public String VideoTimeSpan { get; set; }

        /// <summary>
        /// Always assigns a new Id and sets CreatedUTC to now; Size, FileType and EditedDateTime
        /// keep their defaults unless the path names an existing local file.
        /// </summary>
        public static DigitalArtifact Create(String name, String caption, String path)
        {
            var artifact = new DigitalArtifact
            {
                Id = Guid.NewGuid(),
                Name = name,
                Caption = caption,
                Uri = path,
                CreatedUTC = DateTime.UtcNow,
            };

            // File.Exists returns false for null, empty or unreachable paths, so a remote URI is
            // stored as given without metadata.
            if (File.Exists(path))
            {
                var fileinfo = new FileInfo(path);

                artifact.Size = fileinfo.Length;
                // Replaces the now-stamp with the file's creation time and the edit time with its
                // last write time.
                artifact.CreatedUTC = fileinfo.CreationTimeUtc;
                artifact.EditedDateTime = fileinfo.LastWriteTimeUtc;
                // Extension includes the leading dot, e.g. ".jpg" for photo.jpg, and is empty when
                // the name has none.
                artifact.FileType = fileinfo.Extension;
            }

            return artifact;
        }
    }
}
