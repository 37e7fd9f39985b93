/*
 * Permission areas, seventeen members numbered from Application as zero to Other as sixteen, each
 * carrying Description text.
 */
using System.ComponentModel;

namespace ZaltaTo.Captin.Models.Permissions
{
    public enum Module
    {
        /// <summary>
        /// There are no aliases here, so each name has its own number, and inserting a member
        /// shifts the numbers of all later members.
        /// </summary>
        [Description("Application")]
        Application,
        [Description("Agency")]
        Agency,
        [Description("User")]
        User,
        [Description("Incident")]
        Incident,
        [Description("Brief")]
        Brief,
        [Description("Lead")]
        Lead,
        [Description("Map")]
        Map,
        [Description("Notes")]
        Notes,
        /// <summary>
        /// The Description text differs from the member name for BugReport, WelfareCheck,
        /// CrimeScence and MessageIC, so code must not assume the names and descriptions match.
        /// </summary>
        [Description("Bug Report")]
        BugReport,
        [Description("Configuration")]
        Configuration,
        [Description("Tip")]
        Tip,
        [Description("Communication")]
        Communication,
        [Description("Officer WelfareCheck")]
        WelfareCheck,
        [Description("Crime Scence")]
        CrimeScence,
        [Description("Evidence")]
        Evidence,
        [Description("Message IC")]
        MessageIC,
        [Description("Other")]
        Other
    }
}
