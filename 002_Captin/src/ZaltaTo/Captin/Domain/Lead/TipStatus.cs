/*
 * Tip states; Open is 0, so a new tip reads as Open by default.
 */
namespace ZaltaTo.Captin.Domain.Lead
{
    public enum TipStatus
    {
        Open,
        Duplicate,
        NonCredible,
        Stale,
    }
}
