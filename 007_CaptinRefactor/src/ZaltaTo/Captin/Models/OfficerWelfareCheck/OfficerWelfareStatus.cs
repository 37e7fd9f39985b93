/*
 * Officer welfare responses with five base values and many alias names that map onto them, so
 * differently spelled names such as YES, No or NEED_MEDICAL_ASSIST resolve to the same value and
 * Description.
 */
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
        None,
        /// <summary>
        /// Yes and YES both equal Okay (zero), while No and NO equal NeedHelp (one) rather than a
        /// separate negative value.
        /// </summary>
        [Description("Okay")]
        Yes = Okay,
        [Description("Okay")]
        YES = Okay,
        [Description("Need Help")]
        No = NeedHelp,
        [Description("Need Help")]
        NO = NeedHelp,
        [Description("Need Medical")]
        NeedsMedicalAssistance = NeedMedical,
        [Description("Need Medical")]
        NEED_MEDICAL_ASSIST = NeedMedical,
        /// <summary>
        /// Available and na both equal None, the value four, and share its Description.
        /// </summary>
        [Description("None")]
        Available = None,
        [Description("None")]
        na = None
    }
}
