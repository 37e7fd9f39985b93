using GarviTec.ViewModels.Maps;
using Xamarin.Forms.Internals;

namespace TORRERIODesktop.Templates
{
    /// <summary>
    /// A lead's marker on the phone's map.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MobileLeadMarker : LeadMarker
    {
    }
}
