namespace ZaltaTo.Captin.Models.Resources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class APIUrlResource
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal APIUrlResource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZaltaTo.Captin.Models.Resources.APIUrlResource", typeof(APIUrlResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string ActiveAgent => ResourceManager.GetString("ActiveAgent", resourceCulture);

        public static string AddAgencyTeamConfiguration => ResourceManager.GetString("AddAgencyTeamConfiguration", resourceCulture);

        public static string AddAppAdmin => ResourceManager.GetString("AddAppAdmin", resourceCulture);

        public static string AddCommentIC => ResourceManager.GetString("AddCommentIC", resourceCulture);

        public static string AddEvidence => ResourceManager.GetString("AddEvidence", resourceCulture);

        public static string AddIncidentCommentIC => ResourceManager.GetString("AddIncidentCommentIC", resourceCulture);

        public static string AddMembersToGroup => ResourceManager.GetString("AddMembersToGroup", resourceCulture);

        public static string AddOfficerWelfareCheck => ResourceManager.GetString("AddOfficerWelfareCheck", resourceCulture);

        public static string AddPrivateMessage => ResourceManager.GetString("AddPrivateMessage", resourceCulture);

        public static string AgentlockOrDeleteStatus => ResourceManager.GetString("AgentlockOrDeleteStatus", resourceCulture);

        public static string AssignLeadToTeam => ResourceManager.GetString("AssignLeadToTeam", resourceCulture);

        public static string AssignOfficersToTeam => ResourceManager.GetString("AssignOfficersToTeam", resourceCulture);

        public static string AssignOfficerToIncident => ResourceManager.GetString("AssignOfficerToIncident", resourceCulture);

        public static string ChangeGroupOwner => ResourceManager.GetString("ChangeGroupOwner", resourceCulture);

        public static string CheckAgencyInviteSent => ResourceManager.GetString("CheckAgencyInviteSent", resourceCulture);

        public static string CheckAgentActiveStatus => ResourceManager.GetString("CheckAgentActiveStatus", resourceCulture);

        public static string CheckAgentasAgencyAdmin => ResourceManager.GetString("CheckAgentasAgencyAdmin", resourceCulture);

        public static string CheckAgentasCallCenterAdmin => ResourceManager.GetString("CheckAgentasCallCenterAdmin", resourceCulture);

        public static string CheckAgentasFieldOfficer => ResourceManager.GetString("CheckAgentasFieldOfficer", resourceCulture);

        public static string CheckAgentasIC => ResourceManager.GetString("CheckAgentasIC", resourceCulture);

        public static string CheckAgentasILC => ResourceManager.GetString("CheckAgentasILC", resourceCulture);

        public static string CheckAgentAsTiplineOperator => ResourceManager.GetString("CheckAgentAsTiplineOperator", resourceCulture);

        public static string CheckAgentPermission => ResourceManager.GetString("CheckAgentPermission", resourceCulture);

        public static string CheckAppAdmin => ResourceManager.GetString("CheckAppAdmin", resourceCulture);

        public static string CheckEmailAddressExist => ResourceManager.GetString("CheckEmailAddressExist", resourceCulture);

        public static string CheckIncidentNameExist => ResourceManager.GetString("CheckIncidentNameExist", resourceCulture);

        public static string ClearAllNotifications => ResourceManager.GetString("ClearAllNotifications", resourceCulture);

        public static string CloseTORRERIOIncident => ResourceManager.GetString("CloseTORRERIOIncident", resourceCulture);

        public static string CloseTip => ResourceManager.GetString("CloseTip", resourceCulture);

        public static string CreateBriefUpdate => ResourceManager.GetString("CreateBriefUpdate", resourceCulture);

        public static string CreateBugReport => ResourceManager.GetString("CreateBugReport", resourceCulture);

        public static string CreateChatGroup => ResourceManager.GetString("CreateChatGroup", resourceCulture);

        public static string CreateConfigurationTemplate => ResourceManager.GetString("CreateConfigurationTemplate", resourceCulture);

        public static string CreateCustomRole => ResourceManager.GetString("CreateCustomRole", resourceCulture);

        public static string CreateDispositionNarrative => ResourceManager.GetString("CreateDispositionNarrative", resourceCulture);

        public static string CreateEventNarrative => ResourceManager.GetString("CreateEventNarrative", resourceCulture);

        public static string CreateGroupChatWithTeamOfficers => ResourceManager.GetString("CreateGroupChatWithTeamOfficers", resourceCulture);

        public static string CreateInvestigativeLead => ResourceManager.GetString("CreateInvestigativeLead", resourceCulture);

        public static string CreateInvestigativeTeam => ResourceManager.GetString("CreateInvestigativeTeam", resourceCulture);

        public static string CreateLeadNarrative => ResourceManager.GetString("CreateLeadNarrative", resourceCulture);

        public static string CreateLeadReview => ResourceManager.GetString("CreateLeadReview", resourceCulture);

        public static string CreateMapArea => ResourceManager.GetString("CreateMapArea", resourceCulture);

        public static string CreateTORRERIOIncident => ResourceManager.GetString("CreateTORRERIOIncident", resourceCulture);

        public static string CreateNewAgency => ResourceManager.GetString("CreateNewAgency", resourceCulture);

        public static string CreateNewAgent => ResourceManager.GetString("CreateNewAgent", resourceCulture);

        public static string CreateNewBrief => ResourceManager.GetString("CreateNewBrief", resourceCulture);

        public static string CreateNewPerson => ResourceManager.GetString("CreateNewPerson", resourceCulture);

        public static string CreateOfficerWelfareCheck => ResourceManager.GetString("CreateOfficerWelfareCheck", resourceCulture);

        public static string CreateTip => ResourceManager.GetString("CreateTip", resourceCulture);

        public static string CreateTipKeyword => ResourceManager.GetString("CreateTipKeyword", resourceCulture);

        public static string DeactivateAgent => ResourceManager.GetString("DeactivateAgent", resourceCulture);

        public static string DeleteAgency => ResourceManager.GetString("DeleteAgency", resourceCulture);

        public static string DeleteAgent => ResourceManager.GetString("DeleteAgent", resourceCulture);

        public static string DeleteBrief => ResourceManager.GetString("DeleteBrief", resourceCulture);

        public static string DeleteBriefUpdate => ResourceManager.GetString("DeleteBriefUpdate", resourceCulture);

        public static string DeleteBugReport => ResourceManager.GetString("DeleteBugReport", resourceCulture);

        public static string DeleteChatGroup => ResourceManager.GetString("DeleteChatGroup", resourceCulture);

        public static string DeleteConfigurationTeams => ResourceManager.GetString("DeleteConfigurationTeams", resourceCulture);

        public static string DeleteConfigurationTemplate => ResourceManager.GetString("DeleteConfigurationTemplate", resourceCulture);

        public static string DeleteCustomRole => ResourceManager.GetString("DeleteCustomRole", resourceCulture);

        public static string DeleteIncident => ResourceManager.GetString("DeleteIncident", resourceCulture);

        public static string DeleteInvestigativeLead => ResourceManager.GetString("DeleteInvestigativeLead", resourceCulture);

        public static string DeleteInvestigativeTeam => ResourceManager.GetString("DeleteInvestigativeTeam", resourceCulture);

        public static string DeleteMapArea => ResourceManager.GetString("DeleteMapArea", resourceCulture);

        public static string DeleteOfficerWelfareCheckStatus => ResourceManager.GetString("DeleteOfficerWelfareCheckStatus", resourceCulture);

        public static string DeleteTip => ResourceManager.GetString("DeleteTip", resourceCulture);

        public static string DeleteTipKeyword => ResourceManager.GetString("DeleteTipKeyword", resourceCulture);

        public static string DeleteUser => ResourceManager.GetString("DeleteUser", resourceCulture);

        public static string ForgetPassword => ResourceManager.GetString("ForgetPassword", resourceCulture);

        public static string GetActiveAgentsByAgency => ResourceManager.GetString("GetActiveAgentsByAgency", resourceCulture);

        public static string GetActiveIncidents => ResourceManager.GetString("GetActiveIncidents", resourceCulture);

        public static string GetAgency => ResourceManager.GetString("GetAgency", resourceCulture);

        public static string GetAgencyAgents => ResourceManager.GetString("GetAgencyAgents", resourceCulture);

        public static string GetAgencyConfigurationTeams => ResourceManager.GetString("GetAgencyConfigurationTeams", resourceCulture);

        public static string GetAgencyTeams => ResourceManager.GetString("GetAgencyTeams", resourceCulture);

        public static string GetAgent => ResourceManager.GetString("GetAgent", resourceCulture);

        public static string GetAgentEffectivePermissions => ResourceManager.GetString("GetAgentEffectivePermissions", resourceCulture);

        public static string GetAgentLeadNarratives => ResourceManager.GetString("GetAgentLeadNarratives", resourceCulture);

        public static string GetAgentPermissions => ResourceManager.GetString("GetAgentPermissions", resourceCulture);

        public static string GetAgentProfile => ResourceManager.GetString("GetAgentProfile", resourceCulture);

        public static string GetAgentsDetails => ResourceManager.GetString("GetAgentsDetails", resourceCulture);

        public static string GetAgentWithoutToken => ResourceManager.GetString("GetAgentWithoutToken", resourceCulture);

        public static string GetAllAgencies => ResourceManager.GetString("GetAllAgencies", resourceCulture);

        public static string GetAllAgencyAgents => ResourceManager.GetString("GetAllAgencyAgents", resourceCulture);

        public static string GetAllAgents => ResourceManager.GetString("GetAllAgents", resourceCulture);

        public static string GetAllAssignedIncidents => ResourceManager.GetString("GetAllAssignedIncidents", resourceCulture);

        public static string GetAllChatConversations => ResourceManager.GetString("GetAllChatConversations", resourceCulture);

        public static string GetAllICs => ResourceManager.GetString("GetAllICs", resourceCulture);

        public static string GetAllLeadCoordinators => ResourceManager.GetString("GetAllLeadCoordinators", resourceCulture);

        public static string GetAllOtherOfficers => ResourceManager.GetString("GetAllOtherOfficers", resourceCulture);

        public static string GetAllPrivateMessageAgents => ResourceManager.GetString("GetAllPrivateMessageAgents", resourceCulture);

        public static string GetAllTipKeywords => ResourceManager.GetString("GetAllTipKeywords", resourceCulture);

        public static string GetAllTipOperators => ResourceManager.GetString("GetAllTipOperators", resourceCulture);

        public static string GetAllTips => ResourceManager.GetString("GetAllTips", resourceCulture);

        public static string GetAnnotatedMapDetailsForSubTab => ResourceManager.GetString("GetAnnotatedMapDetailsForSubTab", resourceCulture);

        public static string GetBrief => ResourceManager.GetString("GetBrief", resourceCulture);

        public static string GetBriefById => ResourceManager.GetString("GetBriefById", resourceCulture);

        public static string GetBriefUpdateById => ResourceManager.GetString("GetBriefUpdateById", resourceCulture);

        public static string GetBugReport => ResourceManager.GetString("GetBugReport", resourceCulture);

        public static string GetChatGroupByGroupandUserId => ResourceManager.GetString("GetChatGroupByGroupandUserId", resourceCulture);

        public static string GetChatGroupsByUserId => ResourceManager.GetString("GetChatGroupsByUserId", resourceCulture);

        public static string GetCooperativeAgencies => ResourceManager.GetString("GetCooperativeAgencies", resourceCulture);

        public static string GetCrimeSceneMapDetails => ResourceManager.GetString("GetCrimeSceneMapDetails", resourceCulture);

        public static string GetCSLocation => ResourceManager.GetString("GetCSLocation", resourceCulture);

        public static string GetCurrentIncident => ResourceManager.GetString("GetCurrentIncident", resourceCulture);

        public static string GetCustomRolePermissions => ResourceManager.GetString("GetCustomRolePermissions", resourceCulture);

        public static string GetCustomRoles => ResourceManager.GetString("GetCustomRoles", resourceCulture);

        public static string GetEvidenceLocation => ResourceManager.GetString("GetEvidenceLocation", resourceCulture);

        public static string GetGridMapDetailsForSubTab => ResourceManager.GetString("GetGridMapDetailsForSubTab", resourceCulture);

        public static string GetInActiveAgentsByAgency => ResourceManager.GetString("GetInActiveAgentsByAgency", resourceCulture);

        public static string GetInActiveIncidents => ResourceManager.GetString("GetInActiveIncidents", resourceCulture);

        public static string GetIncident => ResourceManager.GetString("GetIncident", resourceCulture);

        public static string GetIncidentActiveAgents => ResourceManager.GetString("GetIncidentActiveAgents", resourceCulture);

        public static string GetIncidentAgencies => ResourceManager.GetString("GetIncidentAgencies", resourceCulture);

        public static string GetIncidentAgents => ResourceManager.GetString("GetIncidentAgents", resourceCulture);

        public static string GetIncidentCommentIC => ResourceManager.GetString("GetIncidentCommentIC", resourceCulture);

        public static string GetIncidentHostAgency => ResourceManager.GetString("GetIncidentHostAgency", resourceCulture);

        public static string GetIncidentInactiveAgents => ResourceManager.GetString("GetIncidentInactiveAgents", resourceCulture);

        public static string GetIncidentNarratives => ResourceManager.GetString("GetIncidentNarratives", resourceCulture);

        public static string GetIncidentOfficers => ResourceManager.GetString("GetIncidentOfficers", resourceCulture);

        public static string GetIncidentReport => ResourceManager.GetString("GetIncidentReport", resourceCulture);

        public static string GetInvestigaiveTeamOfficers => ResourceManager.GetString("GetInvestigaiveTeamOfficers", resourceCulture);

        public static string GetInvestigativeLead => ResourceManager.GetString("GetInvestigativeLead", resourceCulture);

        public static string GetInvestigativeLeadIncidentReportnew => ResourceManager.GetString("GetInvestigativeLeadIncidentReportnew", resourceCulture);

        public static string GetInvestigativeLeadLocation => ResourceManager.GetString("GetInvestigativeLeadLocation", resourceCulture);

        public static string GetInvestigativeTeam => ResourceManager.GetString("GetInvestigativeTeam", resourceCulture);

        public static string GetLeadById => ResourceManager.GetString("GetLeadById", resourceCulture);

        public static string GetLeadByLeadId => ResourceManager.GetString("GetLeadByLeadId", resourceCulture);

        public static string GetLeadDocxPath => ResourceManager.GetString("GetLeadDocxPath", resourceCulture);

        public static string GetLeadWithNarratives => ResourceManager.GetString("GetLeadWithNarratives", resourceCulture);

        public static string GetMapAreasById => ResourceManager.GetString("GetMapAreasById", resourceCulture);

        public static string GetMapAreasByIncident => ResourceManager.GetString("GetMapAreasByIncident", resourceCulture);

        public static string GetMapCount => ResourceManager.GetString("GetMapCount", resourceCulture);

        public static string GetMessageNotificationsByAgentId => ResourceManager.GetString("GetMessageNotificationsByAgentId", resourceCulture);

        public static string GetNarrativeWithArtifacts => ResourceManager.GetString("GetNarrativeWithArtifacts", resourceCulture);

        public static string GetNotificationCountByAgentId => ResourceManager.GetString("GetNotificationCountByAgentId", resourceCulture);

        public static string GetNotificationsByAgentId => ResourceManager.GetString("GetNotificationsByAgentId", resourceCulture);

        public static string GetOfficerWelfareCheckDetails => ResourceManager.GetString("GetOfficerWelfareCheckDetails", resourceCulture);

        public static string GetPrivateChatMessages => ResourceManager.GetString("GetPrivateChatMessages", resourceCulture);

        public static string GetPrivateMessages => ResourceManager.GetString("GetPrivateMessages", resourceCulture);

        public static string GetReceivedAgencyInvites => ResourceManager.GetString("GetReceivedAgencyInvites", resourceCulture);

        public static string GetRoleById => ResourceManager.GetString("GetRoleById", resourceCulture);

        public static string GetSentAgencyInvites => ResourceManager.GetString("GetSentAgencyInvites", resourceCulture);

        public static string GetTeamById => ResourceManager.GetString("GetTeamById", resourceCulture);

        public static string GetTeamLeadLocation => ResourceManager.GetString("GetTeamLeadLocation", resourceCulture);

        public static string GetTeamOfficersLocation => ResourceManager.GetString("GetTeamOfficersLocation", resourceCulture);

        public static string GetTemplateById => ResourceManager.GetString("GetTemplateById", resourceCulture);

        public static string GetTemplates => ResourceManager.GetString("GetTemplates", resourceCulture);

        public static string GetTierAgents => ResourceManager.GetString("GetTierAgents", resourceCulture);

        public static string GetTierLevel => ResourceManager.GetString("GetTierLevel", resourceCulture);

        public static string GetTierTeams => ResourceManager.GetString("GetTierTeams", resourceCulture);

        public static string GetTipById => ResourceManager.GetString("GetTipById", resourceCulture);

        public static string GetTipsForIncident => ResourceManager.GetString("GetTipsForIncident", resourceCulture);

        public static string GetTipsForTipCreator => ResourceManager.GetString("GetTipsForTipCreator", resourceCulture);

        public static string GetUnreadChatCount => ResourceManager.GetString("GetUnreadChatCount", resourceCulture);

        public static string LeaveFromGroup => ResourceManager.GetString("LeaveFromGroup", resourceCulture);

        public static string LockorUnlockUser => ResourceManager.GetString("LockorUnlockUser", resourceCulture);

        public static string Login => ResourceManager.GetString("Login", resourceCulture);

        public static string MarkDefaultPassword => ResourceManager.GetString("MarkDefaultPassword", resourceCulture);

        public static string MarkTemporaryPassword => ResourceManager.GetString("MarkTemporaryPassword", resourceCulture);

        public static string MarkTemporaryPasswordWithoutToken => ResourceManager.GetString("MarkTemporaryPasswordWithoutToken", resourceCulture);

        public static string RegisterNewUser => ResourceManager.GetString("RegisterNewUser", resourceCulture);

        public static string RemoveAllOfficersFromTeam => ResourceManager.GetString("RemoveAllOfficersFromTeam", resourceCulture);

        public static string RemoveLeadFromTeam => ResourceManager.GetString("RemoveLeadFromTeam", resourceCulture);

        public static string RemoveMemberFromGroup => ResourceManager.GetString("RemoveMemberFromGroup", resourceCulture);

        public static string RemoveOfficersFromTeam => ResourceManager.GetString("RemoveOfficersFromTeam", resourceCulture);

        public static string ResetPassword => ResourceManager.GetString("ResetPassword", resourceCulture);

        public static string SaveGridMapDetails => ResourceManager.GetString("SaveGridMapDetails", resourceCulture);

        public static string SavePolygon => ResourceManager.GetString("SavePolygon", resourceCulture);

        public static string SendChatMessage => ResourceManager.GetString("SendChatMessage", resourceCulture);

        public static string SendGroupMessage => ResourceManager.GetString("SendGroupMessage", resourceCulture);

        public static string SendInvitation => ResourceManager.GetString("SendInvitation", resourceCulture);

        public static string SendWelfareCheckAsImmediate => ResourceManager.GetString("SendWelfareCheckAsImmediate", resourceCulture);

        public static string tierteamsandagents => ResourceManager.GetString("tierteamsandagents", resourceCulture);

        public static string UpdateAgency => ResourceManager.GetString("UpdateAgency", resourceCulture);

        public static string UpdateAgencyInvitesNotification => ResourceManager.GetString("UpdateAgencyInvitesNotification", resourceCulture);

        public static string UpdateAgencyInviteStatus => ResourceManager.GetString("UpdateAgencyInviteStatus", resourceCulture);

        public static string UpdateAgencyTeamConfiguration => ResourceManager.GetString("UpdateAgencyTeamConfiguration", resourceCulture);

        public static string UpdateAgent => ResourceManager.GetString("UpdateAgent", resourceCulture);

        public static string UpdateAgentLocation => ResourceManager.GetString("UpdateAgentLocation", resourceCulture);

        public static string UpdateAgentOnlineStatus => ResourceManager.GetString("UpdateAgentOnlineStatus", resourceCulture);

        public static string UpdateBrief => ResourceManager.GetString("UpdateBrief", resourceCulture);

        public static string UpdateBriefUpdate => ResourceManager.GetString("UpdateBriefUpdate", resourceCulture);

        public static string UpdateBugReport => ResourceManager.GetString("UpdateBugReport", resourceCulture);

        public static string UpdateChatGroup => ResourceManager.GetString("UpdateChatGroup", resourceCulture);

        public static string UpdateConfigurationTemplate => ResourceManager.GetString("UpdateConfigurationTemplate", resourceCulture);

        public static string UpdateIncidentClosedDateTime => ResourceManager.GetString("UpdateIncidentClosedDateTime", resourceCulture);

        public static string UpdateIncidentTierLevel => ResourceManager.GetString("UpdateIncidentTierLevel", resourceCulture);

        public static string UpdateInvestigativeLead => ResourceManager.GetString("UpdateInvestigativeLead", resourceCulture);

        public static string UpdateInvestigativeTeam => ResourceManager.GetString("UpdateInvestigativeTeam", resourceCulture);

        public static string UpdateMapArea => ResourceManager.GetString("UpdateMapArea", resourceCulture);

        public static string UpdateMarquee => ResourceManager.GetString("UpdateMarquee", resourceCulture);

        public static string UpdateTORRERIOIncident => ResourceManager.GetString("UpdateTORRERIOIncident", resourceCulture);

        public static string UpdateNotificationStatus => ResourceManager.GetString("UpdateNotificationStatus", resourceCulture);

        public static string UpdateNotificationToSeen => ResourceManager.GetString("UpdateNotificationToSeen", resourceCulture);

        public static string UpdateRole => ResourceManager.GetString("UpdateRole", resourceCulture);

        public static string UpdateSeenNotificationForCurrentUser => ResourceManager.GetString("UpdateSeenNotificationForCurrentUser", resourceCulture);

        public static string UpdateSeenNotifications => ResourceManager.GetString("UpdateSeenNotifications", resourceCulture);

        public static string UpdateTip => ResourceManager.GetString("UpdateTip", resourceCulture);

        public static string UpdateTipInstructions => ResourceManager.GetString("UpdateTipInstructions", resourceCulture);

        public static string UpdateTipKeyword => ResourceManager.GetString("UpdateTipKeyword", resourceCulture);

        public static string UpdateUnreadChatCount => ResourceManager.GetString("UpdateUnreadChatCount", resourceCulture);

        public static string UpdateUnreadGroupChatCount => ResourceManager.GetString("UpdateUnreadGroupChatCount", resourceCulture);
    }
}
