/*
 * Two-state agent status; Activated is 0, so it is the default value.
 */
namespace ZaltaTo.Captin.Domain
{
    public enum AgentStatus
    {
        Activated,
        Deactivated,
    }
}
