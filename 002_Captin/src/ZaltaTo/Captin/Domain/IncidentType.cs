/*
 * Incident kinds; Live is 0, so an unset value reads as Live.
 */
namespace ZaltaTo.Captin.Domain
{
    public enum IncidentType
    {
        Live,
        Training,
    }
}
