namespace TORRERIO.Core.Models.Enums
{
    /// <summary>
    /// The tabs of the home page, in their order (the value is the tab index); the name is the page title.
    /// </summary>
    public enum ViewNames
    {
        /// <summary>
        /// The tab index follows this order (TORRERIO 0, LEADS 1, MAPS 2, COMMUNICATIONS 3), so
        /// reordering the names moves the tabs.
        /// </summary>
        TORRERIO,
        LEADS,
        MAPS,
        COMMUNICATIONS
    }
}
