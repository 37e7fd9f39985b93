// Stand-in for FFImageLoading.Svg.Forms (not served here): SvgCachedImage, a CachedImage whose Source names an .svg file; Init has nothing to register.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
        public static void Init()
        {
        }
    }
}
