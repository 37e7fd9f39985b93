/*
 * Cell states; Dirty equals Open (0) and SafeForUse equals Cleared (1), so each pair compares
 * equal.
 */
namespace ZaltaTo.Captin.Domain.Maps
{
    public enum MapAreaGridCellState
    {
        Open,
        Cleared,
        Ignore,
        Dirty = Open,
        SafeForUse = Cleared,
    }
}
