/*
 * Lead priority levels; High is 0, so it is the default value.
 */
namespace ZaltaTo.Captin.Domain
{
    public enum LeadPriority
    {
        High,
        Medium,
        Low,
    }
}
