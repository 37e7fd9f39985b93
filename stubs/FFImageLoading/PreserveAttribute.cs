// Stand-in for FFImageLoading (not served here): FFImageLoading.PreserveAttribute, a linker hint with no effect here.
using System;

namespace FFImageLoading
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }
}
