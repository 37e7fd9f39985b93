/*
 * Officer activation states plus an All value, where Active, DeActive and Inactive are aliases
 * sharing the value and Description text of Activated or Deactivated.
 */
using System.ComponentModel;

namespace ZaltaTo.Captin.Models.Directory
{
    public enum OfficerStatus
    {
        [Description("Activated")]
        Activated,
        [Description("Deactivated")]
        Deactivated,
        /// <summary>
        /// All is two, because the aliases after it reuse existing numbers and add none.
        /// </summary>
        [Description("All")]
        All,
        [Description("Activated")]
        Active = Activated,
        [Description("Deactivated")]
        DeActive = Deactivated,
        [Description("Deactivated")]
        Inactive = Deactivated
    }
}
