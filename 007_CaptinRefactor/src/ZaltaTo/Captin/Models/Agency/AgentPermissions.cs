/*
 * Turns one agent's permission bit string into named yes/no flags, and into coarser checks that
 * say whether a menu area or tab offers the agent anything at all. Each flag reads one bit of
 * EffectivePermissions and also returns true when bit 0 is set, so bit 0 overrides every flag
 * except CanViewMessageList. The Check methods sit on top of the flags and return true when any
 * one of their listed flags is true. Nothing is cached: every flag and check is recomputed from
 * EffectivePermissions on each read, so replacing or initializing the bit string changes all
 * answers at once.
 */
using ZaltaTo.Captin.Infrastructure.Data;

namespace ZaltaTo.Captin.Models.Agency
{
    public class AgentPermissions
    {
        #region Changes made to permission

        /// <summary>
        /// Starts with a BitString built from 0 so EffectivePermissions is not null before
        /// Initialize runs, and flags can be read without a null check; what that starting string
        /// reports for each bit depends on BitString.
        /// </summary>
        public AgentPermissions()
        {
            EffectivePermissions = new BitString(0);
        }

        /// <summary>
        /// Keeps the caller's BitString instance itself and then writes its SegmentCount from the
        /// length of its Segments list, so the caller's object is changed too (assigning a member
        /// through a property getter compiles only for a reference type). A null argument throws at
        /// the Segments access after EffectivePermissions has already been set to null.
        /// </summary>
        public void Initialize(BitString effectivePermisions)
        {
            EffectivePermissions = effectivePermisions;
            EffectivePermissions.SegmentCount = EffectivePermissions.Segments.Count;
        }

        /// <summary>
        /// Assigning here directly stores the string without the SegmentCount update that
        /// Initialize performs.
        /// </summary>
        public BitString EffectivePermissions { get; set; }

        /// <summary>
        /// Bit 0 is the override consulted by every bit-based flag below; when it is set, all of
        /// them return true whatever their own bit holds.
        /// </summary>
        public bool IsSuperUserPermission => EffectivePermissions.IsBitSet(0);
        
        /// <summary>
        /// Each flag follows one pattern: IsBitSet on its own index first, then the bit 0 override
        /// through ||. For example, an agent with only bit 1 set gets true here but false from
        /// CanDeleteAgency. The three agency flags use literal indices 1, 2 and 3; the rest take
        /// their index from CaptinConstants, so two flags read the same bit only if those constants
        /// share a value.
        /// </summary>
        public bool CanCreateAgency => EffectivePermissions.IsBitSet(1) || IsSuperUserPermission;

        public bool CanDeleteAgency => EffectivePermissions.IsBitSet(2) || IsSuperUserPermission;

        public bool CanEditAgencyDetails => EffectivePermissions.IsBitSet(3) || IsSuperUserPermission;

        /// <summary>
        /// The user management flags from here to CanLockUser, together with CanAssignUserToRole
        /// and CanRemoveUserFromRole, make up CheckUserPermissions.
        /// </summary>
        public bool CanAddUser => EffectivePermissions.IsBitSet(CaptinConstants.AddUser) || IsSuperUserPermission;

        public bool CanEditUser => EffectivePermissions.IsBitSet(CaptinConstants.EditUser) || IsSuperUserPermission;

        public bool CanDeleteUser => EffectivePermissions.IsBitSet(CaptinConstants.DeleteUser) || IsSuperUserPermission;

        public bool CanResetUserPassword => EffectivePermissions.IsBitSet(CaptinConstants.ResetUserPassword) || IsSuperUserPermission;

        public bool CanUnlockUser => EffectivePermissions.IsBitSet(CaptinConstants.UnlockUser) || IsSuperUserPermission;

        public bool CanLockUser => EffectivePermissions.IsBitSet(CaptinConstants.LockUser) || IsSuperUserPermission;

        /// <summary>
        /// The three template flags are the whole of CheckTemplatesTabPermissionsInConfiguration
        /// and are also listed in CheckConfigurationPermissions.
        /// </summary>
        public bool CanCreateIncidentResponseTemplate => EffectivePermissions.IsBitSet(CaptinConstants.CreateIncidentResponseTemplate) || IsSuperUserPermission;

        public bool CanEditIncidentResponseTemplate => EffectivePermissions.IsBitSet(CaptinConstants.EditIncidentResponseTemplate) || IsSuperUserPermission;

        public bool CanDeleteIncidentResponseTemplate => EffectivePermissions.IsBitSet(CaptinConstants.DeleteIncidentResponseTemplate) || IsSuperUserPermission;

        /// <summary>
        /// The agency team and agency team investigative team flags down to
        /// CanRemoveMemberfromAgencyTeamInvestigativeTeam feed the teams tab check, except
        /// CanAssignMembertoAgencyTeam, which is read only by CheckConfigurationPermissions.
        /// </summary>
        public bool CanCreateAgencyTeam => EffectivePermissions.IsBitSet(CaptinConstants.CreateAgencyTeam) || IsSuperUserPermission;

        public bool CanEditAgencyTeam => EffectivePermissions.IsBitSet(CaptinConstants.EditAgencyTeam) || IsSuperUserPermission;

        public bool CanDeleteAgencyTeam => EffectivePermissions.IsBitSet(CaptinConstants.DeleteAgencyTeam) || IsSuperUserPermission;

        public bool CanAssignMembertoAgencyTeam => EffectivePermissions.IsBitSet(CaptinConstants.AssignMembertoAgencyTeam) || IsSuperUserPermission;

        public bool CanRemoveMemberfromAgencyTeam => EffectivePermissions.IsBitSet(CaptinConstants.RemoveMemberfromAgencyTeam) || IsSuperUserPermission;

        public bool CanCreateAgencyTeamInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.CreateAgencyTeamInvestigativeTeam) || IsSuperUserPermission;

        public bool CanEditAgencyTeamInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.EditAgencyTeamInvestigativeTeam) || IsSuperUserPermission;

        public bool CanDeleteAgencyTeamInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.DeleteAgencyTeamInvestigativeTeam) || IsSuperUserPermission;

        public bool CanAssignMembertoAgencyTeamInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.AssignMembertoAgencyTeamInvestigativeTeam) || IsSuperUserPermission;

        public bool CanRemoveMemberfromAgencyTeamInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.RemoveMemberfromAgencyTeamInvestigativeTeam) || IsSuperUserPermission;

        /// <summary>
        /// The five cooperating agency invitation and agreement flags from here to
        /// CanCancelCooperationAgreement form CheckInvitationsTabPermissionsInConfiguration.
        /// </summary>
        public bool CanInviteCooperatingAgency => EffectivePermissions.IsBitSet(CaptinConstants.InviteCooperatingAgency) || IsSuperUserPermission;

        public bool CanAcceptCooperatingAgencyInvitation => EffectivePermissions.IsBitSet(CaptinConstants.AcceptCooperatingAgencyInvitation) || IsSuperUserPermission;

        public bool CanRejectCooperatingAgencyInvitation => EffectivePermissions.IsBitSet(CaptinConstants.RejectCooperatingAgencyInvitation) || IsSuperUserPermission;

        public bool CanCancelPendingCooperatingAgencyInvitationRequest => EffectivePermissions.IsBitSet(CaptinConstants.CancelPendingCooperatingAgencyInvitationRequest) || IsSuperUserPermission;

        public bool CanCancelCooperationAgreement => EffectivePermissions.IsBitSet(CaptinConstants.CancelCooperationAgreement) ||IsSuperUserPermission;

        /// <summary>
        /// CanCreateIncident, CanCloseIncident, CanEditIncident and CanDeleteIncident are not read
        /// by any Check method in this class; they matter only where callers test them directly.
        /// </summary>
        public bool CanCreateIncident => EffectivePermissions.IsBitSet(CaptinConstants.CreateIncident) || IsSuperUserPermission;

        /// <summary>
        /// Every digital briefing and briefing update flag from here to
        /// CanDeleteDigitalBriefingUpdate, plus CanViewDigitalBriefing, is listed in
        /// CheckBriefPermissions.
        /// </summary>
        public bool CanCreateDigitalBriefing => EffectivePermissions.IsBitSet(CaptinConstants.CreateDigitalBriefing) || IsSuperUserPermission;

        public bool CanEditDigitalBriefing => EffectivePermissions.IsBitSet(CaptinConstants.EditDigitalBriefing) || IsSuperUserPermission;

        public bool CanDeleteDigitalBriefing => EffectivePermissions.IsBitSet(CaptinConstants.DeleteDigitalBriefing) || IsSuperUserPermission;

        public bool CanCreateDigitalBriefingUpdate => EffectivePermissions.IsBitSet(CaptinConstants.CreateDigitalBriefingUpdate) || IsSuperUserPermission;

        public bool CanEditDigitalBriefingUpdate => EffectivePermissions.IsBitSet(CaptinConstants.EditDigitalBriefingUpdate) || IsSuperUserPermission;

        public bool CanDeleteDigitalBriefingUpdate => EffectivePermissions.IsBitSet(CaptinConstants.DeleteDigitalBriefingUpdate) || IsSuperUserPermission;

        public bool CanCloseIncident => EffectivePermissions.IsBitSet(CaptinConstants.CloseIncident) || IsSuperUserPermission;

        public bool CanRequestOutsideAgencyTeam => EffectivePermissions.IsBitSet(CaptinConstants.RequestOutsideAgencyTeam) || IsSuperUserPermission;

        public bool CanRemoveOutsideAgencyTeam => EffectivePermissions.IsBitSet(CaptinConstants.RemoveOutsideAgencyTeam) || IsSuperUserPermission;

        public bool CanExpandCooperatingAgencyInvolvement => EffectivePermissions.IsBitSet(CaptinConstants.ExpandCooperatingAgencyInvolvement) || IsSuperUserPermission;

        public bool CanContractCooperatingAgencyInvolvement => EffectivePermissions.IsBitSet(CaptinConstants.ContractCooperatingAgencyInvolvement) || IsSuperUserPermission;

        public bool CanInitiateOfficerWelfareCheck => EffectivePermissions.IsBitSet(CaptinConstants.InitiateOfficerWelfareCheck) || IsSuperUserPermission;

        public bool CanTerminateOfficerWelfareCheck => EffectivePermissions.IsBitSet(CaptinConstants.TerminateOfficerWelfareCheck) || IsSuperUserPermission;

        public bool CanIncidentCommanderRoleMessaging => EffectivePermissions.IsBitSet(CaptinConstants.IncidentCommanderRoleMessaging) || IsSuperUserPermission;

        /// <summary>
        /// Every flag from here through CanSubmitLeadforReview, plus CanViewInvestigativeTeam,
        /// counts toward CheckInVestigativeLeadsPermissions; this includes the tip actions
        /// CanCloseTip and CanPromoteTiptoLead.
        /// </summary>
        public bool CanViewLeadKanbanChart => EffectivePermissions.IsBitSet(CaptinConstants.ViewLeadKanbanChart) || IsSuperUserPermission;

        public bool CanCloseTip => EffectivePermissions.IsBitSet(CaptinConstants.CloseTip) || IsSuperUserPermission;

        public bool CanPromoteTiptoLead => EffectivePermissions.IsBitSet(CaptinConstants.PromoteTiptoLead) || IsSuperUserPermission;

        public bool CanCreateLead => EffectivePermissions.IsBitSet(CaptinConstants.CreateLead) || IsSuperUserPermission;

        public bool CanEditLead => EffectivePermissions.IsBitSet(CaptinConstants.EditLead) || IsSuperUserPermission;

        public bool CanDeleteLead => EffectivePermissions.IsBitSet(CaptinConstants.DeleteLead) || IsSuperUserPermission;

        public bool CanCloseLead => EffectivePermissions.IsBitSet(CaptinConstants.CloseLead) || IsSuperUserPermission;

        public bool CanReOpenLead => EffectivePermissions.IsBitSet(CaptinConstants.ReOpenLead) || IsSuperUserPermission;

        public bool CanCreateInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.CreateInvestigativeTeam) || IsSuperUserPermission;

        public bool CanViewInvestigativeTeamsList => EffectivePermissions.IsBitSet(CaptinConstants.ViewInvestigativeTeamsList) || IsSuperUserPermission;

        public bool CanAssignOfficertoInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.AssignOfficertoInvestigativeTeam) || IsSuperUserPermission;

        public bool CanRemoveOfficerfromInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.RemoveOfficerfromInvestigativeTeam) || IsSuperUserPermission;

        public bool CanAssignLeadtoInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.AssignLeadtoInvestigativeTeam) || IsSuperUserPermission;

        public bool CanRemoveLeadfromInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.RemoveLeadfromInvestigativeTeam) || IsSuperUserPermission;

        public bool CanViewLeadsList => EffectivePermissions.IsBitSet(CaptinConstants.ViewLeadsList) || IsSuperUserPermission;

        /// <summary>
        /// This flag is separate from CanViewInvestigativeTeamsList and reads its own constant;
        /// CheckLeadsPermissionsInMobile consults only the Teams form.
        /// </summary>
        public bool CanViewInvestigativeTeamList => EffectivePermissions.IsBitSet(CaptinConstants.ViewInvestigativeTeamList) || IsSuperUserPermission;

        public bool CanInvestigativeLeadCoordinatorRoleMessaging => EffectivePermissions.IsBitSet(CaptinConstants.InvestigativeLeadCoordinatorRoleMessaging) || IsSuperUserPermission;

        public bool CanViewAssignedLeadsList => EffectivePermissions.IsBitSet(CaptinConstants.ViewAssignedLeadsList) || IsSuperUserPermission;

        public bool CanViewLead => EffectivePermissions.IsBitSet(CaptinConstants.ViewLead) || IsSuperUserPermission;

        public bool CanSubmitLeadforReview => EffectivePermissions.IsBitSet(CaptinConstants.SubmitLeadforReview) || IsSuperUserPermission;

        /// <summary>
        /// The crime scene and evidence action flags are not read by any Check method here; only
        /// the evidence map flag feeds the map checks.
        /// </summary>
        public bool CanEstablishCrimeScene => EffectivePermissions.IsBitSet(CaptinConstants.EstablishCrimeScene) || IsSuperUserPermission;

        public bool CanCloseCrimeScene => EffectivePermissions.IsBitSet(CaptinConstants.CloseCrimeScene) || IsSuperUserPermission;

        public bool CanAddEvidence => EffectivePermissions.IsBitSet(CaptinConstants.AddEvidence) || IsSuperUserPermission;

        public bool CanEditEvidence => EffectivePermissions.IsBitSet(CaptinConstants.EditEvidence) || IsSuperUserPermission;

        public bool CanDeleteEvidence => EffectivePermissions.IsBitSet(CaptinConstants.DeleteEvidence) || IsSuperUserPermission;

        /// <summary>
        /// CanNotesAndDocs counts only toward CheckCommunicationsPermissionsInMobile, not the
        /// desktop communications check.
        /// </summary>
        public bool CanNotesAndDocs => EffectivePermissions.IsBitSet(CaptinConstants.NotesAndDocs) || IsSuperUserPermission;

        public bool CanOfficerWelfareCheckParticipant => EffectivePermissions.IsBitSet(CaptinConstants.OfficerWelfareCheckParticipant) || IsSuperUserPermission;

        public bool CanViewInvestigativeTeam => EffectivePermissions.IsBitSet(CaptinConstants.ViewInvestigativeTeam) || IsSuperUserPermission;

        public bool CanCreateTip => EffectivePermissions.IsBitSet(CaptinConstants.CreateTip) || IsSuperUserPermission;

        public bool CanEditTip => EffectivePermissions.IsBitSet(CaptinConstants.EditTip) || IsSuperUserPermission;

        public bool CanDeleteTip => EffectivePermissions.IsBitSet(CaptinConstants.DeleteTip) || IsSuperUserPermission;

        public bool CanViewTipList => EffectivePermissions.IsBitSet(CaptinConstants.ViewTipList) || IsSuperUserPermission;

        public bool CanViewIncidentList => EffectivePermissions.IsBitSet(CaptinConstants.ViewIncidentList) || IsSuperUserPermission;

        public bool CanViewActiveIncidents => EffectivePermissions.IsBitSet(CaptinConstants.ViewActiveIncidents) || IsSuperUserPermission;

        public bool CanViewIncidentDetails => EffectivePermissions.IsBitSet(CaptinConstants.ViewIncidentDetails) || IsSuperUserPermission;

        /// <summary>
        /// The five map flags from CanViewOfficerMap to CanViewInvestigativeLeadsMap decide
        /// CheckMapPermissions; CheckMapPermissionsInMobile leaves out
        /// CanViewOfficerWelfareCheckMap, and CanViewCrimeSceneMap is read by neither.
        /// </summary>
        public bool CanViewOfficerMap => EffectivePermissions.IsBitSet(CaptinConstants.ViewOfficerMap) || IsSuperUserPermission;

        public bool CanViewInvestigativeTeamsMap => EffectivePermissions.IsBitSet(CaptinConstants.ViewInvestigativeTeamsMap) || IsSuperUserPermission;

        public bool CanViewOfficerWelfareCheckMap => EffectivePermissions.IsBitSet(CaptinConstants.ViewOfficerWelfareCheckMap) || IsSuperUserPermission;

        public bool CanViewEvidenceMap => EffectivePermissions.IsBitSet(CaptinConstants.ViewEvidenceMap) || IsSuperUserPermission;

        public bool CanViewInvestigativeLeadsMap => EffectivePermissions.IsBitSet(CaptinConstants.ViewInvestigativeLeadsMap) || IsSuperUserPermission;

        public bool CanViewCrimeSceneMap => EffectivePermissions.IsBitSet(CaptinConstants.ViewCrimeSceneMap) || IsSuperUserPermission;

        public bool CanViewDigitalBriefing => EffectivePermissions.IsBitSet(CaptinConstants.ViewDigitalBriefing) || IsSuperUserPermission;

        /// <summary>
        /// Returns the constant false, with no bit and no override, so even an agent with bit 0
        /// gets false; in both communications checks it never decides the result, which rests on
        /// the other flags.
        /// </summary>
        public bool CanViewMessageList => false;

        /// <summary>
        /// The three message flags use literal indices 86, 87 and 88 rather than CaptinConstants
        /// entries, so changing the constants does not move them; none of the three is read by a
        /// Check method here.
        /// </summary>
        public bool CanCreateMessage => EffectivePermissions.IsBitSet(86) || IsSuperUserPermission;

        public bool CanEditMessage => EffectivePermissions.IsBitSet(87) || IsSuperUserPermission;

        public bool CanDeleteMessage => EffectivePermissions.IsBitSet(88) || IsSuperUserPermission;

        /// <summary>
        /// CanViewDirectory and CanChat are the flags that can make CheckCommunicationsPermissions
        /// true; the mobile communications check also accepts phone calls, CanMessageIC,
        /// CanNotesAndDocs and CanBugReport.
        /// </summary>
        public bool CanViewDirectory => EffectivePermissions.IsBitSet(CaptinConstants.ViewDirectory) || IsSuperUserPermission;

        public bool CanPlacePhoneCallViaDirectory => EffectivePermissions.IsBitSet(CaptinConstants.PlacePhoneCallViaDirectory) || IsSuperUserPermission;

        public bool CanMessageIC => EffectivePermissions.IsBitSet(CaptinConstants.MessageIC) || IsSuperUserPermission;

        public bool CanBugReport => EffectivePermissions.IsBitSet(CaptinConstants.BugReport) || IsSuperUserPermission;

        public bool CanChat => EffectivePermissions.IsBitSet(CaptinConstants.Chat) || IsSuperUserPermission;

        public bool CanLiveTipsFeed => EffectivePermissions.IsBitSet(CaptinConstants.LiveTipsFeed) || IsSuperUserPermission;

        public bool CanLiveDigitalArtifactsFeed => EffectivePermissions.IsBitSet(CaptinConstants.LiveDigitalArtifactsFeed) || IsSuperUserPermission;

        public bool CanLiveCommenttoICFeed => EffectivePermissions.IsBitSet(CaptinConstants.LiveCommenttoICFeed) || IsSuperUserPermission;

        public bool CanLiveNotesandDocsFeed => EffectivePermissions.IsBitSet(CaptinConstants.LiveNotesandDocsFeed) || IsSuperUserPermission;

        public bool CanAssignIncidentCommanderToIncident => EffectivePermissions.IsBitSet(CaptinConstants.AssignIncidentCommanderToIncident) || IsSuperUserPermission;

        public bool CanRemoveIncidentCommanderFromIncident => EffectivePermissions.IsBitSet(CaptinConstants.RemoveIncidentCommanderFromIncident) || IsSuperUserPermission;

        public bool CanAssignInvestigativeLeadsCoordinatorToIncident => EffectivePermissions.IsBitSet(CaptinConstants.AssignInvestigativeLeadsCoordinatorToIncident) || IsSuperUserPermission;

        public bool CanRemoveInvestigativeLeadsCoordinatorFromIncident => EffectivePermissions.IsBitSet(CaptinConstants.RemoveInvestigativeLeadsCoordinatorFromIncident) || IsSuperUserPermission;

        public bool CanAssignFieldOfficerToIncident => EffectivePermissions.IsBitSet(CaptinConstants.AssignFieldOfficerToIncident) || IsSuperUserPermission;

        public bool CanRemoveFieldOfficerFromIncident => EffectivePermissions.IsBitSet(CaptinConstants.RemoveFieldOfficerFromIncident) || IsSuperUserPermission;

        public bool CanAssignTiplineOperatorToIncident => EffectivePermissions.IsBitSet(CaptinConstants.AssignTiplineOperatorToIncident) || IsSuperUserPermission;

        public bool CanRemoveTiplineOperatorFromIncident => EffectivePermissions.IsBitSet(CaptinConstants.RemoveTiplineOperatorFromIncident) || IsSuperUserPermission;

        /// <summary>
        /// The five custom role flags from here to CanRemovePermissionFromCustomRole form
        /// CheckRolesTabPermissionsInConfiguration; the two user-to-role flags that follow belong
        /// to CheckUserPermissions instead.
        /// </summary>
        public bool CanCreateCustomRole => EffectivePermissions.IsBitSet(CaptinConstants.CreateCustomRole) || IsSuperUserPermission;

        public bool CanEditCustomRole => EffectivePermissions.IsBitSet(CaptinConstants.EditCustomRole) || IsSuperUserPermission;

        public bool CanDeleteCustomRole => EffectivePermissions.IsBitSet(CaptinConstants.DeleteCustomRole) || IsSuperUserPermission;

        public bool CanAddPermissionToCustomRole => EffectivePermissions.IsBitSet(CaptinConstants.AddPermissionToCustomRole) || IsSuperUserPermission;

        public bool CanRemovePermissionFromCustomRole => EffectivePermissions.IsBitSet(CaptinConstants.RemovePermissionFromCustomRole) || IsSuperUserPermission;

        public bool CanAssignUserToRole => EffectivePermissions.IsBitSet(CaptinConstants.AssignUserToRole) || IsSuperUserPermission;

        public bool CanRemoveUserFromRole => EffectivePermissions.IsBitSet(CaptinConstants.RemoveUserFromRole) || IsSuperUserPermission;

        public bool CanEditIncident => EffectivePermissions.IsBitSet(CaptinConstants.EditIncident) || IsSuperUserPermission;

        public bool CanDeleteIncident => EffectivePermissions.IsBitSet(CaptinConstants.DeleteIncident) || IsSuperUserPermission;

        /// <summary>
        /// Of the operator instruction and marquee flags, only the two Edit forms count toward
        /// CheckTipPermissions; the View forms are not read there.
        /// </summary>
        public bool CanViewTiplineOperatorInstructions => EffectivePermissions.IsBitSet(CaptinConstants.ViewTiplineOperatorInstructions) || IsSuperUserPermission;

        public bool CanEditTiplineOperatorInstructions => EffectivePermissions.IsBitSet(CaptinConstants.EditTiplineOperatorInstructions) || IsSuperUserPermission;

        public bool CanViewTiplineOperatorMarqueeText => EffectivePermissions.IsBitSet(CaptinConstants.ViewTiplineOperatorMarqueeText) || IsSuperUserPermission;

        public bool CanEditTiplineOperatorMarqueeText => EffectivePermissions.IsBitSet(CaptinConstants.EditTiplineOperatorMarqueeText) || IsSuperUserPermission;

        public bool CanAssignOtherOfficerToIncident => EffectivePermissions.IsBitSet(CaptinConstants.AssignOtherOfficerToIncident) || IsSuperUserPermission;

        public bool CanRemoveOtherOfficerFromIncident => EffectivePermissions.IsBitSet(CaptinConstants.RemoveOtherOfficerFromIncident) || IsSuperUserPermission;

        /// <summary>
        /// All four tipline keyword flags, including the view flag, count toward
        /// CheckTipPermissions.
        /// </summary>
        public bool CanAddTiplineKeywords => EffectivePermissions.IsBitSet(CaptinConstants.AddTiplineKeywords) || IsSuperUserPermission;

        public bool CanEditTiplineKeywords => EffectivePermissions.IsBitSet(CaptinConstants.EditTiplineKeywords) || IsSuperUserPermission;

        public bool CanDeleteTiplineKeywords => EffectivePermissions.IsBitSet(CaptinConstants.DeleteTiplineKeywords) || IsSuperUserPermission;

        public bool CanViewTiplineKeywords => EffectivePermissions.IsBitSet(CaptinConstants.ViewTiplineKeywords) || IsSuperUserPermission;

        #endregion

        #region check side menu permissions

        /// <summary>
        /// Returns false only when all five map flags are false, so an agent with bit 0 always
        /// passes. An agent holding only the officer welfare check map bit passes here but fails
        /// CheckMapPermissionsInMobile.
        /// </summary>
        public bool CheckMapPermissions()
        {
            if (!CanViewOfficerMap && !CanViewInvestigativeLeadsMap && !CanViewInvestigativeTeamsMap && !CanViewOfficerWelfareCheckMap && !CanViewEvidenceMap)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This is the same test without the welfare check map flag, so passing here implies
        /// passing CheckMapPermissions, but not the other way round.
        /// </summary>
        public bool CheckMapPermissionsInMobile()
        {
            if (!CanViewOfficerMap && !CanViewInvestigativeLeadsMap && !CanViewInvestigativeTeamsMap && !CanViewEvidenceMap)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This check needs a conjunction: CanViewLead must be true, and so must at least one of
        /// the two list flags. An agent with CanViewLeadsList but without CanViewLead gets false.
        /// All three flags also appear in CheckInVestigativeLeadsPermissions, so true here implies
        /// true there.
        /// </summary>
        public bool CheckLeadsPermissionsInMobile()
        {
            if (!CanViewLead || (!CanViewLeadsList && !CanViewInvestigativeTeamsList))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Because CanViewMessageList is always false, the result is true exactly when any of the
        /// six other flags is true. It covers everything CheckCommunicationsPermissions tests, so
        /// passing the desktop check implies passing this one.
        /// </summary>
        public bool CheckCommunicationsPermissionsInMobile()
        {
            if (!CanViewMessageList && !CanViewDirectory && !CanPlacePhoneCallViaDirectory && !CanChat && !CanMessageIC && !CanNotesAndDocs && !CanBugReport)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when any of the seven digital briefing flags is true, so view-only access to
        /// briefings is enough.
        /// </summary>
        public bool CheckBriefPermissions()
        {
            if (!CanCreateDigitalBriefing && !CanCreateDigitalBriefingUpdate && !CanViewDigitalBriefing && !CanEditDigitalBriefing && !CanEditDigitalBriefingUpdate && !CanDeleteDigitalBriefing && !CanDeleteDigitalBriefingUpdate)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true if any one of 21 lead, tip and investigative team flags is true;
        /// CanCreateTip and the other tip editing flags belong to CheckTipPermissions instead.
        /// </summary>
        public bool CheckInVestigativeLeadsPermissions()
        {
            if (!CanViewLeadKanbanChart && !CanCreateLead && !CanCloseLead && !CanViewInvestigativeTeamsList && !CanAssignLeadtoInvestigativeTeam && !CanViewInvestigativeTeamList && !CanViewLead && !CanCloseTip && !CanEditLead && !CanReOpenLead && !CanAssignOfficertoInvestigativeTeam && !CanRemoveLeadfromInvestigativeTeam && !CanInvestigativeLeadCoordinatorRoleMessaging && !CanSubmitLeadforReview && !CanPromoteTiptoLead && !CanDeleteLead && !CanCreateInvestigativeTeam && !CanRemoveOfficerfromInvestigativeTeam && !CanViewLeadsList && !CanViewAssignedLeadsList && !CanViewInvestigativeTeam)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Depends only on the literal bits 1 to 3 through their properties, so any of those bits,
        /// or bit 0, makes it pass.
        /// </summary>
        public bool CheckAgencyPermissions()
        {
            if (!CanCreateAgency && !CanDeleteAgency && !CanEditAgencyDetails)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any one of eight flags is enough, including the two role assignment flags; for example,
        /// an agent who may only unlock users passes.
        /// </summary>
        public bool CheckUserPermissions()
        {
            if (!CanAddUser && !CanResetUserPassword && !CanAssignUserToRole && !CanEditUser && !CanUnlockUser && !CanRemoveUserFromRole && !CanDeleteUser && !CanLockUser)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Combines tip actions, editing of operator instructions and marquee text, and tipline
        /// keywords; an agent who may only view operator instructions fails here.
        /// </summary>
        public bool CheckTipPermissions()
        {
            if (!CanViewTipList && !CanCreateTip && !CanEditTip && !CanDeleteTip && !CanEditTiplineOperatorInstructions && !CanEditTiplineOperatorMarqueeText && !CanAddTiplineKeywords && !CanEditTiplineKeywords && !CanDeleteTiplineKeywords && !CanViewTiplineKeywords)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any one of 23 flags passes. Every flag read by the four tab checks below appears in this
        /// list, so if any tab check returns true this one does too, and an agent with bit 0 passes
        /// all five.
        /// </summary>
        public bool CheckConfigurationPermissions()
        {
            if (!CanCreateIncidentResponseTemplate && !CanCreateAgencyTeam && !CanAssignMembertoAgencyTeam && !CanEditAgencyTeamInvestigativeTeam && !CanRemoveMemberfromAgencyTeamInvestigativeTeam && !CanRejectCooperatingAgencyInvitation && !CanCreateCustomRole && !CanAddPermissionToCustomRole && !CanEditIncidentResponseTemplate && !CanEditAgencyTeam && !CanRemoveMemberfromAgencyTeam && !CanDeleteAgencyTeamInvestigativeTeam && !CanInviteCooperatingAgency && !CanCancelPendingCooperatingAgencyInvitationRequest && !CanEditCustomRole && !CanRemovePermissionFromCustomRole && !CanDeleteIncidentResponseTemplate && !CanDeleteAgencyTeam && !CanCreateAgencyTeamInvestigativeTeam && !CanAssignMembertoAgencyTeamInvestigativeTeam && !CanAcceptCooperatingAgencyInvitation && !CanCancelCooperationAgreement && !CanDeleteCustomRole)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Covers nine team flags; the agency team assign-member flag is not among them.
        /// </summary>
        public bool CheckTeamsTabPermissionsInConfiguration()
        {
            if (!CanCreateAgencyTeam && !CanEditAgencyTeamInvestigativeTeam && !CanRemoveMemberfromAgencyTeamInvestigativeTeam && !CanEditAgencyTeam && !CanRemoveMemberfromAgencyTeam && !CanDeleteAgencyTeamInvestigativeTeam && !CanDeleteAgencyTeam && !CanCreateAgencyTeamInvestigativeTeam && !CanAssignMembertoAgencyTeamInvestigativeTeam)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Covers exactly the three template flags, so it passes with create, edit or delete
        /// template rights alone.
        /// </summary>
        public bool CheckTemplatesTabPermissionsInConfiguration()
        {
            if (!CanCreateIncidentResponseTemplate && !CanEditIncidentResponseTemplate && !CanDeleteIncidentResponseTemplate)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Covers five invitation and agreement flags; accepting, rejecting and cancelling each
        /// count on their own.
        /// </summary>
        public bool CheckInvitationsTabPermissionsInConfiguration()
        {
            if (!CanRejectCooperatingAgencyInvitation && !CanInviteCooperatingAgency && !CanCancelPendingCooperatingAgencyInvitationRequest && !CanAcceptCooperatingAgencyInvitation && !CanCancelCooperationAgreement)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Covers the five custom role flags; assigning users to roles is not part of this tab.
        /// </summary>
        public bool CheckRolesTabPermissionsInConfiguration()
        {
            if (!CanCreateCustomRole && !CanAddPermissionToCustomRole && !CanEditCustomRole && !CanRemovePermissionFromCustomRole && !CanDeleteCustomRole)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With CanViewMessageList fixed at false, this reduces to CanViewDirectory || CanChat; an
        /// agent with only phone call or IC messaging rights fails here yet passes the mobile
        /// check.
        /// </summary>
        public bool CheckCommunicationsPermissions()
        {
            if (!CanViewMessageList && !CanViewDirectory && !CanChat)
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
