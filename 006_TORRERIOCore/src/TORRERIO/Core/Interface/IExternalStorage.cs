/*
 * Contract returning a storage path; the optional type argument defaults to null.
 */
namespace TORRERIO.Core.Interface
{
    public interface IExternalStorage
    {
        string GetPath(string type = null);
    }
}
