using System.Collections.Generic;
using GarviTec.ViewModels.Maps;
using Xamarin.Forms.Internals;

namespace TORRERIODesktop.Templates
{
    /// <summary>
    /// The officer's own position on the phone's map.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MobileSelfMarker : OfficerMarker
    {
        public MobileSelfMarker()
            : base(new List<string> { "Assets/Self.png" })
        {
        }
    }
}
