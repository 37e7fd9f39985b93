/*
 * Contract that returns a list of platform image path strings.
 */
using System.Collections.Generic;

namespace TORRERIO.Core.Interface
{
    public interface IImagePathService
    {
        List<string> GetPlatformImagePath();
    }
}
