using System.ComponentModel;

namespace ZaltaTo.Captin.Models.Directory
{
    public enum OfficerStatus
    {
        [Description("Activated")]
        Activated,
        [Description("Deactivated")]
        Deactivated,
        [Description("All")]
        All
    }
}
