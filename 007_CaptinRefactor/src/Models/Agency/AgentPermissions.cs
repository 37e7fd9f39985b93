using ZaltaTo.Captin.Infrastructure.Data;

namespace ZaltaTo.Captin.Models.Agency
{
    public class AgentPermissions
    {
        #region Changes made to permission

        public AgentPermissions()
        {
            EffectivePermissions = new BitString(0);
        }

        public void Initialize(BitString effectivePermisions)
        {
            EffectivePermissions = effectivePermisions;
            EffectivePermissions.SegmentCount = EffectivePermissions.Segments.Count;
        }

        public BitString EffectivePermissions { get; set; }

        public bool IsSuperUserPermission => EffectivePermissions.IsBitSet(0);
        
        public bool CanCreateAgency => EffectivePermissions.IsBitSet(1) || IsSuperUserPermission;

        public bool CanDeleteAgency => EffectivePermissions.IsBitSet(2) || IsSuperUserPermission;

        public bool CanEditAgencyDetails => EffectivePermissions.IsBitSet(3) || IsSuperUserPermission;

        public bool CanAddUser => EffectivePermissions.IsBitSet(4) || IsSuperUserPermission;

        public bool CanEditUser => EffectivePermissions.IsBitSet(5) || IsSuperUserPermission;

        public bool CanDeleteUser => EffectivePermissions.IsBitSet(6) || IsSuperUserPermission;

        public bool CanResetUserPassword => EffectivePermissions.IsBitSet(7) || IsSuperUserPermission;

        public bool CanUnlockUser => EffectivePermissions.IsBitSet(8) || IsSuperUserPermission;

        public bool CanLockUser => EffectivePermissions.IsBitSet(9) || IsSuperUserPermission;

        public bool CanCreateIncidentResponseTemplate => EffectivePermissions.IsBitSet(10) || IsSuperUserPermission;

        public bool CanEditIncidentResponseTemplate => EffectivePermissions.IsBitSet(11) || IsSuperUserPermission;

        public bool CanDeleteIncidentResponseTemplate => EffectivePermissions.IsBitSet(12) || IsSuperUserPermission;

        public bool CanCreateAgencyTeam => EffectivePermissions.IsBitSet(13) || IsSuperUserPermission;

        public bool CanEditAgencyTeam => EffectivePermissions.IsBitSet(14) || IsSuperUserPermission;

        public bool CanDeleteAgencyTeam => EffectivePermissions.IsBitSet(15) || IsSuperUserPermission;

        public bool CanAssignMembertoAgencyTeam => EffectivePermissions.IsBitSet(16) || IsSuperUserPermission;

        public bool CanRemoveMemberfromAgencyTeam => EffectivePermissions.IsBitSet(17) || IsSuperUserPermission;

        public bool CanCreateAgencyTeamInvestigativeTeam => EffectivePermissions.IsBitSet(18) || IsSuperUserPermission;

        public bool CanEditAgencyTeamInvestigativeTeam => EffectivePermissions.IsBitSet(19) || IsSuperUserPermission;

        public bool CanDeleteAgencyTeamInvestigativeTeam => EffectivePermissions.IsBitSet(20) || IsSuperUserPermission;

        public bool CanAssignMembertoAgencyTeamInvestigativeTeam => EffectivePermissions.IsBitSet(21) || IsSuperUserPermission;

        public bool CanRemoveMemberfromAgencyTeamInvestigativeTeam => EffectivePermissions.IsBitSet(22) || IsSuperUserPermission;

        public bool CanInviteCooperatingAgency => EffectivePermissions.IsBitSet(23) || IsSuperUserPermission;

        public bool CanAcceptCooperatingAgencyInvitation => EffectivePermissions.IsBitSet(24) || IsSuperUserPermission;

        public bool CanRejectCooperatingAgencyInvitation => EffectivePermissions.IsBitSet(25) || IsSuperUserPermission;

        public bool CanCancelPendingCooperatingAgencyInvitationRequest => EffectivePermissions.IsBitSet(26) || IsSuperUserPermission;

        public bool CanCancelCooperationAgreement => EffectivePermissions.IsBitSet(27) ||IsSuperUserPermission;

        public bool CanCreateIncident => EffectivePermissions.IsBitSet(28) || IsSuperUserPermission;

        public bool CanCreateDigitalBriefing => EffectivePermissions.IsBitSet(29) || IsSuperUserPermission;

        public bool CanEditDigitalBriefing => EffectivePermissions.IsBitSet(30) || IsSuperUserPermission;

        public bool CanDeleteDigitalBriefing => EffectivePermissions.IsBitSet(31) || IsSuperUserPermission;

        public bool CanCreateDigitalBriefingUpdate => EffectivePermissions.IsBitSet(32) || IsSuperUserPermission;

        public bool CanEditDigitalBriefingUpdate => EffectivePermissions.IsBitSet(33) || IsSuperUserPermission;

        public bool CanDeleteDigitalBriefingUpdate => EffectivePermissions.IsBitSet(34) || IsSuperUserPermission;

        public bool CanCloseIncident => EffectivePermissions.IsBitSet(35) || IsSuperUserPermission;

        public bool CanRequestOutsideAgencyTeam => EffectivePermissions.IsBitSet(36) || IsSuperUserPermission;

        public bool CanRemoveOutsideAgencyTeam => EffectivePermissions.IsBitSet(37) || IsSuperUserPermission;

        public bool CanExpandCooperatingAgencyInvolvement => EffectivePermissions.IsBitSet(38) || IsSuperUserPermission;

        public bool CanContractCooperatingAgencyInvolvement => EffectivePermissions.IsBitSet(39) || IsSuperUserPermission;

        public bool CanInitiateOfficerWelfareCheck => EffectivePermissions.IsBitSet(40) || IsSuperUserPermission;

        public bool CanTerminateOfficerWelfareCheck => EffectivePermissions.IsBitSet(41) || IsSuperUserPermission;

        public bool CanIncidentCommanderRoleMessaging => EffectivePermissions.IsBitSet(42) || IsSuperUserPermission;

        public bool CanViewLeadKanbanChart => EffectivePermissions.IsBitSet(43) || IsSuperUserPermission;

        public bool CanCloseTip => EffectivePermissions.IsBitSet(44) || IsSuperUserPermission;

        public bool CanPromoteTiptoLead => EffectivePermissions.IsBitSet(45) || IsSuperUserPermission;

        public bool CanCreateLead => EffectivePermissions.IsBitSet(46) || IsSuperUserPermission;

        public bool CanEditLead => EffectivePermissions.IsBitSet(47) || IsSuperUserPermission;

        public bool CanDeleteLead => EffectivePermissions.IsBitSet(48) || IsSuperUserPermission;

        public bool CanCloseLead => EffectivePermissions.IsBitSet(49) || IsSuperUserPermission;

        public bool CanReOpenLead => EffectivePermissions.IsBitSet(50) || IsSuperUserPermission;

        public bool CanCreateInvestigativeTeam => EffectivePermissions.IsBitSet(51) || IsSuperUserPermission;

        public bool CanViewInvestigativeTeamsList => EffectivePermissions.IsBitSet(52) || IsSuperUserPermission;

        public bool CanAssignOfficertoInvestigativeTeam => EffectivePermissions.IsBitSet(53) || IsSuperUserPermission;

        public bool CanRemoveOfficerfromInvestigativeTeam => EffectivePermissions.IsBitSet(54) || IsSuperUserPermission;

        public bool CanAssignLeadtoInvestigativeTeam => EffectivePermissions.IsBitSet(55) || IsSuperUserPermission;

        public bool CanRemoveLeadfromInvestigativeTeam => EffectivePermissions.IsBitSet(56) || IsSuperUserPermission;

        public bool CanViewLeadsList => EffectivePermissions.IsBitSet(57) || IsSuperUserPermission;

        public bool CanViewInvestigativeTeamList => EffectivePermissions.IsBitSet(58) || IsSuperUserPermission;

        public bool CanInvestigativeLeadCoordinatorRoleMessaging => EffectivePermissions.IsBitSet(59) || IsSuperUserPermission;

        public bool CanViewAssignedLeadsList => EffectivePermissions.IsBitSet(60) || IsSuperUserPermission;

        public bool CanViewLead => EffectivePermissions.IsBitSet(61) || IsSuperUserPermission;

        public bool CanSubmitLeadforReview => EffectivePermissions.IsBitSet(62) || IsSuperUserPermission;

        public bool CanEstablishCrimeScene => EffectivePermissions.IsBitSet(63) || IsSuperUserPermission;

        public bool CanCloseCrimeScene => EffectivePermissions.IsBitSet(64) || IsSuperUserPermission;

        public bool CanAddEvidence => EffectivePermissions.IsBitSet(65) || IsSuperUserPermission;

        public bool CanEditEvidence => EffectivePermissions.IsBitSet(66) || IsSuperUserPermission;

        public bool CanDeleteEvidence => EffectivePermissions.IsBitSet(67) || IsSuperUserPermission;

        public bool CanNotesAndDocs => EffectivePermissions.IsBitSet(68) || IsSuperUserPermission;

        public bool CanOfficerWelfareCheckParticipant => EffectivePermissions.IsBitSet(69) || IsSuperUserPermission;

        public bool CanViewInvestigativeTeam => EffectivePermissions.IsBitSet(70) || IsSuperUserPermission;

        public bool CanCreateTip => EffectivePermissions.IsBitSet(71) || IsSuperUserPermission;

        public bool CanEditTip => EffectivePermissions.IsBitSet(72) || IsSuperUserPermission;

        public bool CanDeleteTip => EffectivePermissions.IsBitSet(73) || IsSuperUserPermission;

        public bool CanViewTipList => EffectivePermissions.IsBitSet(74) || IsSuperUserPermission;

        public bool CanViewIncidentList => EffectivePermissions.IsBitSet(75) || IsSuperUserPermission;

        public bool CanViewActiveIncidents => EffectivePermissions.IsBitSet(76) || IsSuperUserPermission;

        public bool CanViewIncidentDetails => EffectivePermissions.IsBitSet(77) || IsSuperUserPermission;

        public bool CanViewOfficerMap => EffectivePermissions.IsBitSet(78) || IsSuperUserPermission;

        public bool CanViewInvestigativeTeamsMap => EffectivePermissions.IsBitSet(79) || IsSuperUserPermission;

        public bool CanViewOfficerWelfareCheckMap => EffectivePermissions.IsBitSet(80) || IsSuperUserPermission;

        public bool CanViewEvidenceMap => EffectivePermissions.IsBitSet(81) || IsSuperUserPermission;

        public bool CanViewInvestigativeLeadsMap => EffectivePermissions.IsBitSet(82) || IsSuperUserPermission;

        public bool CanViewCrimeSceneMap => EffectivePermissions.IsBitSet(83) || IsSuperUserPermission;

        public bool CanViewDigitalBriefing => EffectivePermissions.IsBitSet(84) || IsSuperUserPermission;

        public bool CanViewMessageList => false;

        public bool CanCreateMessage => EffectivePermissions.IsBitSet(86) || IsSuperUserPermission;

        public bool CanEditMessage => EffectivePermissions.IsBitSet(87) || IsSuperUserPermission;

        public bool CanDeleteMessage => EffectivePermissions.IsBitSet(88) || IsSuperUserPermission;

        public bool CanViewDirectory => EffectivePermissions.IsBitSet(89) || IsSuperUserPermission;

        public bool CanPlacePhoneCallViaDirectory => EffectivePermissions.IsBitSet(90) || IsSuperUserPermission;

        public bool CanMessageIC => EffectivePermissions.IsBitSet(91) || IsSuperUserPermission;

        public bool CanBugReport => EffectivePermissions.IsBitSet(92) || IsSuperUserPermission;

        public bool CanChat => EffectivePermissions.IsBitSet(93) || IsSuperUserPermission;

        public bool CanLiveTipsFeed => EffectivePermissions.IsBitSet(94) || IsSuperUserPermission;

        public bool CanLiveDigitalArtifactsFeed => EffectivePermissions.IsBitSet(95) || IsSuperUserPermission;

        public bool CanLiveCommenttoICFeed => EffectivePermissions.IsBitSet(96) || IsSuperUserPermission;

        public bool CanLiveNotesandDocsFeed => EffectivePermissions.IsBitSet(97) || IsSuperUserPermission;

        public bool CanAssignIncidentCommanderToIncident => EffectivePermissions.IsBitSet(98) || IsSuperUserPermission;

        public bool CanRemoveIncidentCommanderFromIncident => EffectivePermissions.IsBitSet(99) || IsSuperUserPermission;

        public bool CanAssignInvestigativeLeadsCoordinatorToIncident => EffectivePermissions.IsBitSet(100) || IsSuperUserPermission;

        public bool CanRemoveInvestigativeLeadsCoordinatorFromIncident => EffectivePermissions.IsBitSet(101) || IsSuperUserPermission;

        public bool CanAssignFieldOfficerToIncident => EffectivePermissions.IsBitSet(102) || IsSuperUserPermission;

        public bool CanRemoveFieldOfficerFromIncident => EffectivePermissions.IsBitSet(103) || IsSuperUserPermission;

        public bool CanAssignTiplineOperatorToIncident => EffectivePermissions.IsBitSet(104) || IsSuperUserPermission;

        public bool CanRemoveTiplineOperatorFromIncident => EffectivePermissions.IsBitSet(105) || IsSuperUserPermission;

        public bool CanCreateCustomRole => EffectivePermissions.IsBitSet(106) || IsSuperUserPermission;

        public bool CanEditCustomRole => EffectivePermissions.IsBitSet(107) || IsSuperUserPermission;

        public bool CanDeleteCustomRole => EffectivePermissions.IsBitSet(108) || IsSuperUserPermission;

        public bool CanAddPermissionToCustomRole => EffectivePermissions.IsBitSet(109) || IsSuperUserPermission;

        public bool CanRemovePermissionFromCustomRole => EffectivePermissions.IsBitSet(110) || IsSuperUserPermission;

        public bool CanAssignUserToRole => EffectivePermissions.IsBitSet(111) || IsSuperUserPermission;

        public bool CanRemoveUserFromRole => EffectivePermissions.IsBitSet(112) || IsSuperUserPermission;

        public bool CanEditIncident => EffectivePermissions.IsBitSet(113) || IsSuperUserPermission;

        public bool CanDeleteIncident => EffectivePermissions.IsBitSet(114) || IsSuperUserPermission;

        public bool CanViewTiplineOperatorInstructions => EffectivePermissions.IsBitSet(115) || IsSuperUserPermission;

        public bool CanEditTiplineOperatorInstructions => EffectivePermissions.IsBitSet(116) || IsSuperUserPermission;

        public bool CanViewTiplineOperatorMarqueeText => EffectivePermissions.IsBitSet(117) || IsSuperUserPermission;

        public bool CanEditTiplineOperatorMarqueeText => EffectivePermissions.IsBitSet(118) || IsSuperUserPermission;

        public bool CanAssignOtherOfficerToIncident => EffectivePermissions.IsBitSet(119) || IsSuperUserPermission;

        public bool CanRemoveOtherOfficerFromIncident => EffectivePermissions.IsBitSet(120) || IsSuperUserPermission;

        public bool CanAddTiplineKeywords => EffectivePermissions.IsBitSet(121) || IsSuperUserPermission;

        public bool CanEditTiplineKeywords => EffectivePermissions.IsBitSet(122) || IsSuperUserPermission;

        public bool CanDeleteTiplineKeywords => EffectivePermissions.IsBitSet(123) || IsSuperUserPermission;

        public bool CanViewTiplineKeywords => EffectivePermissions.IsBitSet(124) || IsSuperUserPermission;

        #endregion

        #region check side menu permissions

        public bool CheckMapPermissions()
        {
            if (!CanViewOfficerMap && !CanViewInvestigativeLeadsMap && !CanViewInvestigativeTeamsMap && !CanViewOfficerWelfareCheckMap && !CanViewEvidenceMap)
            {
                return false;
            }
            return true;
        }

        public bool CheckMapPermissionsInMobile()
        {
            if (!CanViewOfficerMap && !CanViewInvestigativeLeadsMap && !CanViewInvestigativeTeamsMap && !CanViewEvidenceMap)
            {
                return false;
            }
            return true;
        }

        public bool CheckLeadsPermissionsInMobile()
        {
            if (!CanViewLead || (!CanViewLeadsList && !CanViewInvestigativeTeamsList))
            {
                return false;
            }
            return true;
        }

        public bool CheckCommunicationsPermissionsInMobile()
        {
            if (!CanViewMessageList && !CanViewDirectory && !CanPlacePhoneCallViaDirectory && !CanChat && !CanMessageIC && !CanNotesAndDocs && !CanBugReport)
            {
                return false;
            }
            return true;
        }

        public bool CheckBriefPermissions()
        {
            if (!CanCreateDigitalBriefing && !CanCreateDigitalBriefingUpdate && !CanViewDigitalBriefing && !CanEditDigitalBriefing && !CanEditDigitalBriefingUpdate && !CanDeleteDigitalBriefing && !CanDeleteDigitalBriefingUpdate)
            {
                return false;
            }
            return true;
        }

        public bool CheckInVestigativeLeadsPermissions()
        {
            if (!CanViewLeadKanbanChart && !CanCreateLead && !CanCloseLead && !CanViewInvestigativeTeamsList && !CanAssignLeadtoInvestigativeTeam && !CanViewInvestigativeTeamList && !CanViewLead && !CanCloseTip && !CanEditLead && !CanReOpenLead && !CanAssignOfficertoInvestigativeTeam && !CanRemoveLeadfromInvestigativeTeam && !CanInvestigativeLeadCoordinatorRoleMessaging && !CanSubmitLeadforReview && !CanPromoteTiptoLead && !CanDeleteLead && !CanCreateInvestigativeTeam && !CanRemoveOfficerfromInvestigativeTeam && !CanViewLeadsList && !CanViewAssignedLeadsList && !CanViewInvestigativeTeam)
            {
                return false;
            }
            return true;
        }

        public bool CheckAgencyPermissions()
        {
            if (!CanCreateAgency && !CanDeleteAgency && !CanEditAgencyDetails)
            {
                return false;
            }
            return true;
        }

        public bool CheckUserPermissions()
        {
            if (!CanAddUser && !CanResetUserPassword && !CanAssignUserToRole && !CanEditUser && !CanUnlockUser && !CanRemoveUserFromRole && !CanDeleteUser && !CanLockUser)
            {
                return false;
            }
            return true;
        }

        public bool CheckTipPermissions()
        {
            if (!CanViewTipList && !CanCreateTip && !CanEditTip && !CanDeleteTip && !CanEditTiplineOperatorInstructions && !CanEditTiplineOperatorMarqueeText && !CanAddTiplineKeywords && !CanEditTiplineKeywords && !CanDeleteTiplineKeywords && !CanViewTiplineKeywords)
            {
                return false;
            }

            return true;
        }

        public bool CheckConfigurationPermissions()
        {
            if (!CanCreateIncidentResponseTemplate && !CanCreateAgencyTeam && !CanAssignMembertoAgencyTeam && !CanEditAgencyTeamInvestigativeTeam && !CanRemoveMemberfromAgencyTeamInvestigativeTeam && !CanRejectCooperatingAgencyInvitation && !CanCreateCustomRole && !CanAddPermissionToCustomRole && !CanEditIncidentResponseTemplate && !CanEditAgencyTeam && !CanRemoveMemberfromAgencyTeam && !CanDeleteAgencyTeamInvestigativeTeam && !CanInviteCooperatingAgency && !CanCancelPendingCooperatingAgencyInvitationRequest && !CanEditCustomRole && !CanRemovePermissionFromCustomRole && !CanDeleteIncidentResponseTemplate && !CanDeleteAgencyTeam && !CanCreateAgencyTeamInvestigativeTeam && !CanAssignMembertoAgencyTeamInvestigativeTeam && !CanAcceptCooperatingAgencyInvitation && !CanCancelCooperationAgreement && !CanDeleteCustomRole)
            {
                return false;
            }
            return true;
        }

        public bool CheckTeamsTabPermissionsInConfiguration()
        {
            if (!CanCreateAgencyTeam && !CanEditAgencyTeamInvestigativeTeam && !CanRemoveMemberfromAgencyTeamInvestigativeTeam && !CanEditAgencyTeam && !CanRemoveMemberfromAgencyTeam && !CanDeleteAgencyTeamInvestigativeTeam && !CanDeleteAgencyTeam && !CanCreateAgencyTeamInvestigativeTeam && !CanAssignMembertoAgencyTeamInvestigativeTeam)
            {
                return false;
            }
            return true;
        }

        public bool CheckTemplatesTabPermissionsInConfiguration()
        {
            if (!CanCreateIncidentResponseTemplate && !CanEditIncidentResponseTemplate && !CanDeleteIncidentResponseTemplate)
            {
                return false;
            }
            return true;
        }

        public bool CheckInvitationsTabPermissionsInConfiguration()
        {
            if (!CanRejectCooperatingAgencyInvitation && !CanInviteCooperatingAgency && !CanCancelPendingCooperatingAgencyInvitationRequest && !CanAcceptCooperatingAgencyInvitation && !CanCancelCooperationAgreement)
            {
                return false;
            }
            return true;
        }

        public bool CheckRolesTabPermissionsInConfiguration()
        {
            if (!CanCreateCustomRole && !CanAddPermissionToCustomRole && !CanEditCustomRole && !CanRemovePermissionFromCustomRole && !CanDeleteCustomRole)
            {
                return false;
            }
            return true;
        }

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
