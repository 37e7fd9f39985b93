namespace ZaltaTo.Captin.Domain
{
    /// <summary>
    /// Task states; Unassigned is 0, so a new task reads as Unassigned.
    /// </summary>
    public enum TaskStatus
    {
        Unassigned,
        Assigned,
        Abandoned,
        Completed,
    }
}
