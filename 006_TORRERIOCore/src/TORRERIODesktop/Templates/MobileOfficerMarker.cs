using System.Collections.Generic;
using GarviTec.ViewModels.Maps;
using Xamarin.Forms.Internals;

namespace TORRERIODesktop.Templates
{
    /// <summary>
    /// An officer's marker on the phone's map; its image shows the officer's welfare status
    /// (in the order of OfficerWelfareStatus, the last one when there is none).
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MobileOfficerMarker : OfficerMarker
    {
        public MobileOfficerMarker()
            : base(new List<string> { "Assets/OfficerOkay.png", "Assets/OfficerNeedHelp.png", "Assets/OfficerNeedMedical.png", "Assets/OfficerUnresponsive.png", "Assets/Officer.png" })
        {
        }
    }
}
