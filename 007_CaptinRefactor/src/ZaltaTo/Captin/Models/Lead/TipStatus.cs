/*
 * Four tip states, and Open is zero, so it is the default for an unset value.
 */
namespace ZaltaTo.Captin.Models.Lead
{
    public enum TipStatus
    {
        Open,
        Duplicate,
        NonCredible,
        Stale,
    }
}
