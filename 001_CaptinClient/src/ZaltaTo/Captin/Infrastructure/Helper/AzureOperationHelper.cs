using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Infrastructure.Helper
{
    /// <summary>
    /// A file to put on blob storage: a path on the device, or a name with its bytes.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class AzureOperationHelper
    {
        /// <summary>
        /// The file's path, or the blob's name when <see cref="data"/> holds the bytes
        /// </summary>
        public string srcPath { get; set; }

        /// <summary>
        /// The file's bytes
        /// </summary>
        public byte[] data { get; set; }
    }
}
