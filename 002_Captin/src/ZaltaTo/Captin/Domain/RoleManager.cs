/*
 * Builds Role objects whose permissions are held as a BitString mask, which PermissionManager
 * produces from a '|'-joined string of permission names, and seeds the fixed set of default roles
 * for an agency. CreateRoleWithPermissions checks the requested name against the Roles collection
 * without regard to case and returns a new role only when no match exists. It never adds that role
 * to the collection, so storing it is left to the caller. AddPermissions finds a role already held
 * in Roles by exact name and widens its mask in place. GetCaptinDefaultRoles calls
 * CreateRoleWithPermissions eight times and returns the results in a new list, leaving the Roles
 * property unchanged.
 */
namespace ZaltaTo.Captin.Domain
{
    using ZaltaTo.Captin.Infrastructure.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;


    /// <summary>
    /// Holds no state beyond its two settable properties. Every method reads Roles and relies on
    /// PermissionManager to turn names into masks, so replacing either property changes the results
    /// of all later calls.
    /// </summary>
    public class RoleManager
    {
        /// <summary>
        /// Gives each new manager an empty Roles list and its own PermissionManager, so the
        /// duplicate-name check in CreateRoleWithPermissions finds nothing until a caller fills
        /// Roles or assigns a different collection.
        /// </summary>
        public RoleManager()
        {
            // Starting with an empty list rather than null lets the LINQ queries in
            // CreateRoleWithPermissions and AddPermissions run without a null check. If a caller
            // later sets Roles to null, those queries throw ArgumentNullException from
            // Enumerable.Where.
            this.Roles = new List<Role>();
            this.PermissionManager = new PermissionManager();
        }

        /// <summary>
        /// The mask builder used by both CreateRoleWithPermissions and AddPermissions. Replacing it
        /// through the setter changes how every later permission string is encoded, while masks
        /// already stored on roles stay as they were.
        /// </summary>
        public PermissionManager PermissionManager { get; set; }
        
        /// <summary>
        /// Roles this manager knows about. It is read by the lookups in CreateRoleWithPermissions
        /// and AddPermissions but never added to by any method here. Callers must insert created
        /// roles themselves if later duplicate checks or AddPermissions calls are to see them.
        /// </summary>
        public virtual ICollection<Role> Roles { get; set; }

        /// <summary>
        /// Method to create a role with roleName and permissionNames
        /// ** Permissions are create this way to facilitate a customizable multi-tenant solution
        /// </summary>
        public Role CreateRoleWithPermissions(Guid agencyId, string roleName, string permissionNames)
        {
            // Stays null when a role of the same name is already in Roles, so a null return is how
            // callers learn of a duplicate. No exception is thrown in that case.
            Role role = null;

            // Compares names ordinally while ignoring case, so "Admin" and "ADMIN" count as the
            // same role. string.Compare treats two nulls as equal, so a null roleName matches an
            // existing role whose Name is null. Only Roles is searched, so roles created earlier
            // but not stored there are invisible to this check.
            Role existingRole = Roles.Where(x => string.Compare(x.Name, roleName, StringComparison.OrdinalIgnoreCase) == 0).FirstOrDefault();

            // A Role is built only in this branch. When a match exists, none of the fields below
            // are set and PermissionManager is never called, so an invalid permission string goes
            // unnoticed for a duplicate name.
            if (existingRole == null)
            {
                role = new Role();

                // A fresh random Guid is drawn on each call. Building the same role name twice,
                // for example by calling GetCaptinDefaultRoles twice on one manager, yields two
                // roles with different Ids.
                role.Id = Guid.NewGuid();

                // Guid.Empty becomes a null AgencyId instead of being stored as an agency id. Any
                // other value is copied as given.
                if (agencyId != Guid.Empty)
                { role.AgencyId = agencyId; }
                else
                { role.AgencyId = null; }

                // roleName is stored exactly as passed and keeps its casing, even though the
                // duplicate check above ignores case.
                role.Name = roleName;

                // The permission names arrive as one string. GetCaptinDefaultRoles joins them with
                // '|' before passing them here, and PermissionManager converts that string into
                // the BitString mask kept on the role.
                role.PermissionMask = PermissionManager.GetPermissionMask(permissionNames);
            }

            // Returns either the new, unsaved role or null for a duplicate name. In neither case
            // does Roles change.
            return role;
        }

        /// <summary>
        /// Method to add more permissions to an existing role. 
        /// Care should be taken to insure that a role exists before calling this method.
        /// </summary>
        public Role AddPermissions(string roleName, string permissionNames)
        {
            // Unlike CreateRoleWithPermissions, this lookup uses ==, which is ordinal and
            // case-sensitive. Asking for "admin" will therefore not find a role stored as "Admin",
            // and the call returns null.
            Role role = Roles.Where(x => x.Name == roleName).FirstOrDefault();
            // A missing role is not treated as an error: nothing changes and null is returned, so
            // callers must check the result.
            if (role != null)
            {
                // Builds a mask only for the names being added. It is merged below rather than
                // replacing the role's current mask.
                BitString mask = PermissionManager.GetPermissionMask(permissionNames);
                // Combines the old and new masks with the BitString | operator and writes the
                // result back onto the Role instance held in Roles. Because Role is a reference
                // type, the change is visible through the collection without re-adding the role.
                role.PermissionMask = role.PermissionMask | mask;
            }

            // Returns the same object found in Roles, now carrying the combined mask, or null when
            // no name matched.
            return role;
        }
    

        /// <summary>
        /// These are the roles that Captin is created with.
        /// </summary>
        public List<Role> GetCaptinDefaultRoles(Guid agencyId)
        {
            // This local list shadows the Roles property inside this method, so results are added
            // here only. The duplicate check inside CreateRoleWithPermissions still looks at the
            // property. If the property already holds a role with one of these names, that call
            // returns null and a null entry is added to this list.
            List<Role> Roles = new List<Role>();
            // Agency administrator, the widest default set. It opens with user management,
            // incident response templates, agency teams and cooperating-agency invitations. It
            // then lists the same incident, lead, tip, map, feed and assignment names as the
            // incident commander below, plus the custom-role and user-role entries. Each name is
            // looked up in CaptinPermissions, and the pieces are joined with '|' into the single
            // string CreateRoleWithPermissions expects.
            Roles.Add(CreateRoleWithPermissions(agencyId,CaptinConstants.DefaultRoles[CaptinConstants.AgencyAdministrator],
            CaptinConstants.CaptinPermissions[CaptinConstants.AddUser]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditUser]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteUser]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ResetUserPassword]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.UnlockUser]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.LockUser]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateIncidentResponseTemplate]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditIncidentResponseTemplate]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteIncidentResponseTemplate]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateAgencyTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditAgencyTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteAgencyTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AssignMembertoAgencyTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveMemberfromAgencyTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateAgencyTeamInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditAgencyTeamInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteAgencyTeamInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AssignMembertoAgencyTeamInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveMemberfromAgencyTeamInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.InviteCooperatingAgency]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AcceptCooperatingAgencyInvitation]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RejectCooperatingAgencyInvitation]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CancelPendingCooperatingAgencyInvitationRequest]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CancelCooperationAgreement]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateDigitalBriefing]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditDigitalBriefing]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteDigitalBriefing]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateDigitalBriefingUpdate]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditDigitalBriefingUpdate]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteDigitalBriefingUpdate]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CloseIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RequestOutsideAgencyTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveOutsideAgencyTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ExpandCooperatingAgencyInvolvement]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ContractCooperatingAgencyInvolvement]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.InitiateOfficerWelfareCheck]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.TerminateOfficerWelfareCheck]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.IncidentCommanderRoleMessaging]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewLeadKanbanChart]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CloseTip]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.PromoteTiptoLead]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateLead]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditLead]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteLead]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CloseLead]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ReOpenLead]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeamsList]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AssignOfficertoInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveOfficerfromInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AssignLeadtoInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveLeadfromInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewLeadsList]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeamList]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.InvestigativeLeadCoordinatorRoleMessaging]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewAssignedLeadsList]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewLead]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.SubmitLeadforReview]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EstablishCrimeScene]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CloseCrimeScene]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AddEvidence]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditEvidence]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteEvidence]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.NotesAndDocs]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeam]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateTip]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateTip]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditTip]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteTip]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewTipList]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineOperatorMarqueeText]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineOperatorInstructions]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewTiplineKeywords]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AddTiplineKeywords]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineKeywords]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteTiplineKeywords]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewIncidentList]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewActiveIncidents]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewIncidentDetails]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewOfficerMap]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeamsMap]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewOfficerWelfareCheckMap]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewEvidenceMap]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeLeadsMap]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewCrimeSceneMap]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewDigitalBriefing]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewMessageList]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewDirectory]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.MessageIC]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.BugReport]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.Chat]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.LiveTipsFeed]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.LiveDigitalArtifactsFeed]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.LiveCommenttoICFeed]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.LiveNotesandDocsFeed]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AssignIncidentCommanderToIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveIncidentCommanderFromIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AssignInvestigativeLeadsCoordinatorToIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveInvestigativeLeadsCoordinatorFromIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AssignFieldOfficerToIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveFieldOfficerFromIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AssignTiplineOperatorToIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveTiplineOperatorFromIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.CreateCustomRole]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditCustomRole]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteCustomRole]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AddPermissionToCustomRole]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemovePermissionFromCustomRole]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AssignUserToRole]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveUserFromRole]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.DeleteIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewTiplineOperatorInstructions]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineOperatorInstructions]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewTiplineOperatorMarqueeText]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineOperatorMarqueeText]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.AssignOtherOfficerToIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.RemoveOtherOfficerFromIncident]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewAnnotatedMap]+"|"+
            CaptinConstants.CaptinPermissions[CaptinConstants.ViewCrimeSceneMap]));

            // Incident commander: the administrator's string from CreateIncident onward, in the
            // same order, without the CreateCustomRole through RemoveUserFromRole entries. It also
            // lacks the user, template, agency-team and cooperating-agency names that open the
            // administrator list.
            Roles.Add(CreateRoleWithPermissions(agencyId,CaptinConstants.DefaultRoles[CaptinConstants.IncidentCommander],
                 CaptinConstants.CaptinPermissions[CaptinConstants.CreateIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CreateDigitalBriefing]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditDigitalBriefing]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.DeleteDigitalBriefing]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CreateDigitalBriefingUpdate]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditDigitalBriefingUpdate]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.DeleteDigitalBriefingUpdate]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CloseIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RequestOutsideAgencyTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RemoveOutsideAgencyTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ExpandCooperatingAgencyInvolvement]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ContractCooperatingAgencyInvolvement]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.InitiateOfficerWelfareCheck]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.TerminateOfficerWelfareCheck]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.IncidentCommanderRoleMessaging]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewLeadKanbanChart]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CloseTip]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.PromoteTiptoLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CreateLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.DeleteLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CloseLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ReOpenLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CreateInvestigativeTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeamsList]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AssignOfficertoInvestigativeTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RemoveOfficerfromInvestigativeTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AssignLeadtoInvestigativeTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RemoveLeadfromInvestigativeTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewLeadsList]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeamList]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.InvestigativeLeadCoordinatorRoleMessaging]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewAssignedLeadsList]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.SubmitLeadforReview]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EstablishCrimeScene]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CloseCrimeScene]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AddEvidence]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditEvidence]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.DeleteEvidence]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.NotesAndDocs]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CreateTip]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CreateTip]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditTip]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.DeleteTip]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewTipList]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineOperatorMarqueeText]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineOperatorInstructions]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewTiplineKeywords]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AddTiplineKeywords]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineKeywords]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.DeleteTiplineKeywords]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewIncidentList]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewActiveIncidents]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewIncidentDetails]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewOfficerMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeamsMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewOfficerWelfareCheckMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewEvidenceMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeLeadsMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewCrimeSceneMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewDigitalBriefing]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewMessageList]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewDirectory]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.MessageIC]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.BugReport]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.Chat]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.LiveTipsFeed]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.LiveDigitalArtifactsFeed]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.LiveCommenttoICFeed]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.LiveNotesandDocsFeed]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AssignIncidentCommanderToIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RemoveIncidentCommanderFromIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AssignInvestigativeLeadsCoordinatorToIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RemoveInvestigativeLeadsCoordinatorFromIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AssignFieldOfficerToIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RemoveFieldOfficerFromIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AssignTiplineOperatorToIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RemoveTiplineOperatorFromIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.DeleteIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewTiplineOperatorInstructions]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineOperatorInstructions]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewTiplineOperatorMarqueeText]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineOperatorMarqueeText]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AssignOtherOfficerToIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RemoveOtherOfficerFromIncident]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewAnnotatedMap]+"|" +
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewCrimeSceneMap]));

            // Investigative leads coordinator: map views, lead creation and lifecycle, tip closing
            // and promotion, investigative team membership, the four live feeds, and messaging. It
            // has none of the incident or digital-briefing management names.
            Roles.Add(CreateRoleWithPermissions(agencyId,CaptinConstants.DefaultRoles[CaptinConstants.InvestigativeLeadsCoordinator],
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewIncidentList]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewOfficerMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeamsMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeLeadsMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewEvidenceMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewOfficerWelfareCheckMap]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CreateLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.DeleteLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CloseTip]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.PromoteTiptoLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CloseLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ReOpenLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AssignLeadtoInvestigativeTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RemoveLeadfromInvestigativeTeam]+"|"+

                 CaptinConstants.CaptinPermissions[CaptinConstants.CreateInvestigativeTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.AssignOfficertoInvestigativeTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.RemoveOfficerfromInvestigativeTeam]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewLead]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.BugReport]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.LiveTipsFeed]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.LiveDigitalArtifactsFeed]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.LiveCommenttoICFeed]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.LiveNotesandDocsFeed]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewTipList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewMessageList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.Chat]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewDirectory]));

            // Field officer: mostly view entries, plus NotesAndDocs, MessageIC and
            // SubmitLeadforReview. PlacePhoneCallViaDirectory and OfficerWelfareCheckParticipant
            // appear in this role and in no other role built here.
            Roles.Add(CreateRoleWithPermissions(agencyId,CaptinConstants.DefaultRoles[CaptinConstants.FieldOfficer],
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewIncidentList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewOfficerMap]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeamsMap]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewEvidenceMap]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.NotesAndDocs]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.BugReport]+"|"+          
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeamsList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewLeadsList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewLead]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewDigitalBriefing]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.MessageIC]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.SubmitLeadforReview]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.PlacePhoneCallViaDirectory]+"|"+                
                CaptinConstants.CaptinPermissions[CaptinConstants.OfficerWelfareCheckParticipant]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewMessageList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.Chat]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewDirectory]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewAnnotatedMap]+"|" +
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewCrimeSceneMap]));
            
            // Tipline operator: tip create, edit and delete, the tip list, bug reports, messages,
            // chat and the directory, with no map, incident or lead names.
            Roles.Add(CreateRoleWithPermissions(agencyId,CaptinConstants.DefaultRoles[CaptinConstants.TiplineOperator],
                 CaptinConstants.CaptinPermissions[CaptinConstants.BugReport]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.CreateTip]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.EditTip]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.DeleteTip]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewTipList]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewMessageList]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.Chat]+"|"+
                 CaptinConstants.CaptinPermissions[CaptinConstants.ViewDirectory]));

            // Brief editor: create, edit and delete for digital briefings and briefing updates,
            // the incident list, the four live feeds, and the common messaging entries.
            Roles.Add(CreateRoleWithPermissions(agencyId,CaptinConstants.DefaultRoles[CaptinConstants.BriefEditor],
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewIncidentList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.CreateDigitalBriefing]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.EditDigitalBriefing]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.DeleteDigitalBriefing]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.CreateDigitalBriefingUpdate]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.EditDigitalBriefingUpdate]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.DeleteDigitalBriefingUpdate]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.BugReport]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewMessageList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.Chat]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewDirectory]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.LiveTipsFeed]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.LiveDigitalArtifactsFeed]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.LiveCommenttoICFeed]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.LiveNotesandDocsFeed]));
            
            // Data projector: the incident list, five map views, messages, chat and the directory,
            // with no create, edit or delete names.
            Roles.Add(CreateRoleWithPermissions(agencyId,CaptinConstants.DefaultRoles[CaptinConstants.DataProjector],
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewMessageList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.Chat]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewDirectory]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewIncidentList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewOfficerMap]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeTeamsMap]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewInvestigativeLeadsMap]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewEvidenceMap]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewOfficerWelfareCheckMap]));
            
            // Call center admin: the tipline operator's names plus editing operator marquee text
            // and instructions, and viewing, adding, editing and deleting tipline keywords.
            Roles.Add(CreateRoleWithPermissions(agencyId,CaptinConstants.DefaultRoles[CaptinConstants.CallCenterAdmin],
                CaptinConstants.CaptinPermissions[CaptinConstants.BugReport]+"|"+			               
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewTipList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.CreateTip]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.EditTip]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.DeleteTip]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineOperatorMarqueeText]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineOperatorInstructions]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewTiplineKeywords]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.AddTiplineKeywords]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.EditTiplineKeywords]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.DeleteTiplineKeywords]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewMessageList]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.Chat]+"|"+
                CaptinConstants.CaptinPermissions[CaptinConstants.ViewDirectory]));    
            
        // Returns the eight roles in fixed order, administrator first and call center admin last.
        // None are saved or added to the Roles property, and an entry can be null as described
        // above, so callers that persist them must handle both points.
        return Roles;

           
        }     

    } //Classe
}//namespace
