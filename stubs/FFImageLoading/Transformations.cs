// Stand-in for FFImageLoading.Transformations (not served here): the transformation contract and CircleTransformation, kept as data and never applied.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : FFImageLoading.Work.ITransformation
    {
    }
}
