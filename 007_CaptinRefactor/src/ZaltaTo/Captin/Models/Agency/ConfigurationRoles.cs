/*
 * Four configuration roles, numbered zero (AppAdmin) to three (FieldOfficer) in declaration order.
 */
namespace ZaltaTo.Captin.Models.Agency
{
    public enum ConfigurationRoles
    {
        AppAdmin,
        IncidentCommander,
        IncidentLeadCoordinator,
        FieldOfficer
    }
}
