// Stand-in for Xamarin.Plugin.FilePicker (not served here): the IFilePicker contract and FileData, which reads the picked file from disk.
using System.IO;
using System.Threading.Tasks;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public FileData(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
        public byte[] DataArray => File.ReadAllBytes(FilePath);
        public Stream GetStream() => File.OpenRead(FilePath);
    }

    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }
}
