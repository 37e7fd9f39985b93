/*
 * Declares a one-method contract for downloading a file, given a path string.
 */
namespace TORRERIO.Core.Interface
{
    public interface DownloadFileFromUrl
    {
        void DownloadFile(string path);

    }

}
