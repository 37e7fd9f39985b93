using System.ComponentModel;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.OfficerWelfareCheck
{
    [Preserve(AllMembers = true)]
    public enum OfficerWelfareStatus
    {
        [Description("Okay")]
        Okay,
        [Description("Need Help")]
        NeedHelp,
        [Description("Need Medical")]
        NeedMedical,
        [Description("Unresponsive")]
        Unresponsive,
        [Description("None")]
        None
    }
}
