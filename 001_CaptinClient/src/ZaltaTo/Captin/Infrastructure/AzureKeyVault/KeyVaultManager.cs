using System;
using System.IO;
using System.Threading.Tasks;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using Xamarin.Forms.Internals;
using ZaltaTo.Captin.Infrastructure.Helper;

namespace ZaltaTo.Captin.Infrastructure.AzureKeyVault
{
    /// <summary>
    /// Puts the app's media on blob storage and signs their URLs so they can be read.
    /// The storage account is the setting TORRERIO_BLOB_CONNECTION (default: the development storage on 127.0.0.1).
    /// </summary>
    [Preserve(AllMembers = true)]
    public static class KeyVaultManager
    {
        private const string ContainerName = "torrerio";

        private static BlobContainerClient container;

        private static BlobContainerClient Container
        {
            get
            {
                if (container == null)
                {
                    string connectionString = Environment.GetEnvironmentVariable("TORRERIO_BLOB_CONNECTION");
                    // the newest service version that Azurite (the development storage) serves
                    container = new BlobContainerClient(string.IsNullOrEmpty(connectionString) ? "UseDevelopmentStorage=true" : connectionString, ContainerName,
                        new BlobClientOptions(BlobClientOptions.ServiceVersion.V2026_06_06));
                }
                return container;
            }
        }

        /// <summary>
        /// Uploads the file at srcPath, or the bytes in data under the name srcPath, and returns the blob's URL;
        /// a srcPath that is already the URL of a blob of the container (signed or not) stays that blob: its URL without the query
        /// </summary>
        public static async Task<string> UploadFile(AzureOperationHelper azureOperationHelper, bool isDataArray)
        {
            string blobUrl = azureOperationHelper.srcPath?.Split('?')[0];
            if (blobUrl?.StartsWith(Container.Uri.AbsoluteUri + "/") == true)
            {
                return blobUrl;
            }
            await Container.CreateIfNotExistsAsync();
            var blob = Container.GetBlobClient(Guid.NewGuid() + Path.GetExtension(azureOperationHelper.srcPath));
            if (isDataArray)
            {
                await blob.UploadAsync(new BinaryData(azureOperationHelper.data));
            }
            else
            {
                await blob.UploadAsync(azureOperationHelper.srcPath);
            }
            return blob.Uri.ToString();
        }

        public static Task<string> UploadFileFromUWP(AzureOperationHelper azureOperationHelper)
        {
            return UploadFile(azureOperationHelper, azureOperationHelper.data != null);
        }

        /// <summary>
        /// The signed query ("?sv=...") that makes the blob at blobUrl readable for a day (and writable with canWrite);
        /// an address that is not a blob of the container gets none
        /// </summary>
        public static string GetFileAccessSignature(string blobUrl, bool canWrite = false)
        {
            if (!blobUrl.StartsWith(Container.Uri.AbsoluteUri + "/"))
            {
                return string.Empty;
            }
            var blob = Container.GetBlobClient(Uri.UnescapeDataString(new Uri(blobUrl).Segments[^1]));
            var permissions = canWrite ? BlobSasPermissions.Read | BlobSasPermissions.Write : BlobSasPermissions.Read;
            return blob.GenerateSasUri(permissions, DateTimeOffset.UtcNow.AddDays(1)).Query;
        }
    }
}
