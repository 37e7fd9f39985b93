/*
 * Maps the Captin permission and default-role names to fixed positions. CaptinPermissions and
 * DefaultRoles are ordered arrays, and the int constants below name positions in them, so code can
 * test or set a permission bit without searching by string. The two groups of constants index
 * different arrays and share values. A role constant such as FieldOfficer (3) belongs with
 * DefaultRoles, and a permission constant such as AddUser (4) belongs with CaptinPermissions or a
 * permission bit string. Each value is fixed by array position, so inserting, removing or
 * reordering a name shifts every later index.
 */
namespace ZaltaTo.Captin.Infrastructure.Data
{
    /// <summary>
    /// The names of the Captin permissions and default roles; a permission's index is its bit in an effective-permission <see cref="BitString"/>
    /// (the order that <see cref="ZaltaTo.Captin.Models.Agency.AgentPermissions"/> reads).
    /// </summary>
    public static class CaptinConstants
    {
        /// <summary>
        /// Position is identity here: entry i is bit i. The array holds 126 names at indices 0 to
        /// 125, so a bit string that can carry every permission needs at least 126 bits. A new
        /// permission belongs at the end. Inserting one in the middle renumbers every later name
        /// and every constant after it, and changes what any bit string built with the old order
        /// means. Some names run words together ("Memberto", "Tipto", "ICFeed"), and the constant
        /// names below copy that spelling.
        /// </summary>
        public static readonly string[] CaptinPermissions =
        {
            "Super User",
            "Create Agency",
            "Delete Agency",
            "Edit Agency Details",
            "Add User",
            "Edit User",
            "Delete User",
            "Reset User Password",
            "Unlock User",
            "Lock User",
            "Create Incident Response Template",
            "Edit Incident Response Template",
            "Delete Incident Response Template",
            "Create Agency Team",
            "Edit Agency Team",
            "Delete Agency Team",
            "Assign Memberto Agency Team",
            "Remove Memberfrom Agency Team",
            "Create Agency Team Investigative Team",
            "Edit Agency Team Investigative Team",
            "Delete Agency Team Investigative Team",
            "Assign Memberto Agency Team Investigative Team",
            "Remove Memberfrom Agency Team Investigative Team",
            "Invite Cooperating Agency",
            "Accept Cooperating Agency Invitation",
            "Reject Cooperating Agency Invitation",
            "Cancel Pending Cooperating Agency Invitation Request",
            "Cancel Cooperation Agreement",
            "Create Incident",
            "Create Digital Briefing",
            "Edit Digital Briefing",
            "Delete Digital Briefing",
            "Create Digital Briefing Update",
            "Edit Digital Briefing Update",
            "Delete Digital Briefing Update",
            "Close Incident",
            "Request Outside Agency Team",
            "Remove Outside Agency Team",
            "Expand Cooperating Agency Involvement",
            "Contract Cooperating Agency Involvement",
            "Initiate Officer Welfare Check",
            "Terminate Officer Welfare Check",
            "Incident Commander Role Messaging",
            "View Lead Kanban Chart",
            "Close Tip",
            "Promote Tipto Lead",
            "Create Lead",
            "Edit Lead",
            "Delete Lead",
            "Close Lead",
            "Re Open Lead",
            "Create Investigative Team",
            "View Investigative Teams List",
            "Assign Officerto Investigative Team",
            "Remove Officerfrom Investigative Team",
            "Assign Leadto Investigative Team",
            "Remove Leadfrom Investigative Team",
            "View Leads List",
            "View Investigative Team List",
            "Investigative Lead Coordinator Role Messaging",
            "View Assigned Leads List",
            "View Lead",
            "Submit Leadfor Review",
            "Establish Crime Scene",
            "Close Crime Scene",
            "Add Evidence",
            "Edit Evidence",
            "Delete Evidence",
            "Notes And Docs",
            "Officer Welfare Check Participant",
            "View Investigative Team",
            "Create Tip",
            "Edit Tip",
            "Delete Tip",
            "View Tip List",
            "View Incident List",
            "View Active Incidents",
            "View Incident Details",
            "View Officer Map",
            "View Investigative Teams Map",
            "View Officer Welfare Check Map",
            "View Evidence Map",
            "View Investigative Leads Map",
            "View Crime Scene Map",
            "View Digital Briefing",
            "View Message List",
            "Create Message",
            "Edit Message",
            "Delete Message",
            "View Directory",
            "Place Phone Call Via Directory",
            "Message IC",
            "Bug Report",
            "Chat",
            "Live Tips Feed",
            "Live Digital Artifacts Feed",
            "Live Commentto ICFeed",
            "Live Notesand Docs Feed",
            "Assign Incident Commander To Incident",
            "Remove Incident Commander From Incident",
            "Assign Investigative Leads Coordinator To Incident",
            "Remove Investigative Leads Coordinator From Incident",
            "Assign Field Officer To Incident",
            "Remove Field Officer From Incident",
            "Assign Tipline Operator To Incident",
            "Remove Tipline Operator From Incident",
            "Create Custom Role",
            "Edit Custom Role",
            "Delete Custom Role",
            "Add Permission To Custom Role",
            "Remove Permission From Custom Role",
            "Assign User To Role",
            "Remove User From Role",
            "Edit Incident",
            "Delete Incident",
            "View Tipline Operator Instructions",
            "Edit Tipline Operator Instructions",
            "View Tipline Operator Marquee Text",
            "Edit Tipline Operator Marquee Text",
            "Assign Other Officer To Incident",
            "Remove Other Officer From Incident",
            "Add Tipline Keywords",
            "Edit Tipline Keywords",
            "Delete Tipline Keywords",
            "View Tipline Keywords",
            "View Annotated Map",
        };

        /// <summary>
        /// Default role names. Index i here is what the role constants below (0 to 7) refer to, so
        /// this array and those constants must change together. These are role positions, not
        /// permission bits: DefaultRoles[3] is "Field Officer", while CaptinPermissions[3] is "Edit
        /// Agency Details".
        /// </summary>
        public static readonly string[] DefaultRoles =
        {
            "Agency Administrator",
            "Incident Commander",
            "Investigative Leads Coordinator",
            "Field Officer",
            "Tipline Operator",
            "Brief Editor",
            "Data Projector",
            "Call Center Admin",
        };

        /// <summary>
        /// Role indices into DefaultRoles, one per entry and in the same order. For example,
        /// TiplineOperator is 4 and DefaultRoles[4] is "Tipline Operator". They share plain int
        /// values with the permission constants (AddUser is also 4), so the compiler cannot catch
        /// one passed where the other is meant.
        /// </summary>
        public const int AgencyAdministrator = 0;
        public const int IncidentCommander = 1;
        public const int InvestigativeLeadsCoordinator = 2;
        public const int FieldOfficer = 3;
        public const int TiplineOperator = 4;
        public const int BriefEditor = 5;
        public const int DataProjector = 6;
        public const int CallCenterAdmin = 7;

        /// <summary>
        /// Permission bit indices into CaptinPermissions start at 4. Positions 0 to 3 (Super User,
        /// Create Agency, Delete Agency, Edit Agency Details) have names in the array but no
        /// constant here. Each value equals the position of the matching name: AddUser = 4 because
        /// "Add User" is the fifth entry.
        /// </summary>
        public const int AddUser = 4;
        public const int EditUser = 5;
        public const int DeleteUser = 6;
        public const int ResetUserPassword = 7;
        public const int UnlockUser = 8;
        public const int LockUser = 9;
        public const int CreateIncidentResponseTemplate = 10;
        public const int EditIncidentResponseTemplate = 11;
        public const int DeleteIncidentResponseTemplate = 12;
        public const int CreateAgencyTeam = 13;
        public const int EditAgencyTeam = 14;
        public const int DeleteAgencyTeam = 15;
        public const int AssignMembertoAgencyTeam = 16;
        public const int RemoveMemberfromAgencyTeam = 17;
        /// <summary>
        /// The investigative-team variants at 18 to 22 repeat the agency-team pattern at 13 to 17
        /// in the same order, so matching bits differ by 5. For example, AssignMembertoAgencyTeam
        /// is 16 and AssignMembertoAgencyTeamInvestigativeTeam is 21.
        /// </summary>
        public const int CreateAgencyTeamInvestigativeTeam = 18;
        public const int EditAgencyTeamInvestigativeTeam = 19;
        public const int DeleteAgencyTeamInvestigativeTeam = 20;
        public const int AssignMembertoAgencyTeamInvestigativeTeam = 21;
        public const int RemoveMemberfromAgencyTeamInvestigativeTeam = 22;
        public const int InviteCooperatingAgency = 23;
        public const int AcceptCooperatingAgencyInvitation = 24;
        public const int RejectCooperatingAgencyInvitation = 25;
        public const int CancelPendingCooperatingAgencyInvitationRequest = 26;
        public const int CancelCooperationAgreement = 27;
        /// <summary>
        /// CreateIncident (28) and CloseIncident (35) are not adjacent because the digital briefing
        /// and briefing-update entries, 29 to 34, sit between them in the array. The values in this
        /// run follow the array without gaps.
        /// </summary>
        public const int CreateIncident = 28;
        public const int CreateDigitalBriefing = 29;
        public const int EditDigitalBriefing = 30;
        public const int DeleteDigitalBriefing = 31;
        public const int CreateDigitalBriefingUpdate = 32;
        public const int EditDigitalBriefingUpdate = 33;
        public const int DeleteDigitalBriefingUpdate = 34;
        public const int CloseIncident = 35;
        public const int RequestOutsideAgencyTeam = 36;
        public const int RemoveOutsideAgencyTeam = 37;
        public const int ExpandCooperatingAgencyInvolvement = 38;
        public const int ContractCooperatingAgencyInvolvement = 39;
        public const int InitiateOfficerWelfareCheck = 40;
        public const int TerminateOfficerWelfareCheck = 41;
        public const int IncidentCommanderRoleMessaging = 42;
        public const int ViewLeadKanbanChart = 43;
        public const int CloseTip = 44;
        public const int PromoteTiptoLead = 45;
        public const int CreateLead = 46;
        public const int EditLead = 47;
        public const int DeleteLead = 48;
        public const int CloseLead = 49;
        public const int ReOpenLead = 50;
        public const int CreateInvestigativeTeam = 51;
        public const int ViewInvestigativeTeamsList = 52;
        public const int AssignOfficertoInvestigativeTeam = 53;
        public const int RemoveOfficerfromInvestigativeTeam = 54;
        public const int AssignLeadtoInvestigativeTeam = 55;
        public const int RemoveLeadfromInvestigativeTeam = 56;
        public const int ViewLeadsList = 57;
        public const int ViewInvestigativeTeamList = 58;
        public const int InvestigativeLeadCoordinatorRoleMessaging = 59;
        public const int ViewAssignedLeadsList = 60;
        public const int ViewLead = 61;
        public const int SubmitLeadforReview = 62;
        public const int EstablishCrimeScene = 63;
        public const int CloseCrimeScene = 64;
        public const int AddEvidence = 65;
        public const int EditEvidence = 66;
        public const int DeleteEvidence = 67;
        public const int NotesAndDocs = 68;
        public const int OfficerWelfareCheckParticipant = 69;
        public const int ViewInvestigativeTeam = 70;
        public const int CreateTip = 71;
        public const int EditTip = 72;
        public const int DeleteTip = 73;
        public const int ViewTipList = 74;
        public const int ViewIncidentList = 75;
        public const int ViewActiveIncidents = 76;
        public const int ViewIncidentDetails = 77;
        public const int ViewOfficerMap = 78;
        public const int ViewInvestigativeTeamsMap = 79;
        public const int ViewOfficerWelfareCheckMap = 80;
        public const int ViewEvidenceMap = 81;
        public const int ViewInvestigativeLeadsMap = 82;
        public const int ViewCrimeSceneMap = 83;
        public const int ViewDigitalBriefing = 84;
        public const int ViewMessageList = 85;
        /// <summary>
        /// ViewMessageList is 85 and ViewDirectory jumps to 89. Positions 86 to 88 hold "Create
        /// Message", "Edit Message" and "Delete Message", which have names but no constant, so the
        /// numbering skips them instead of restarting.
        /// </summary>
        public const int ViewDirectory = 89;
        public const int PlacePhoneCallViaDirectory = 90;
        public const int MessageIC = 91;
        public const int BugReport = 92;
        public const int Chat = 93;
        public const int LiveTipsFeed = 94;
        public const int LiveDigitalArtifactsFeed = 95;
        public const int LiveCommenttoICFeed = 96;
        public const int LiveNotesandDocsFeed = 97;
        /// <summary>
        /// The role-assignment bits come in assign/remove pairs, assign even and remove odd, from
        /// 98 to 105. The pair for other officers sits at 119 and 120, following its names' place
        /// near the end of the array.
        /// </summary>
        public const int AssignIncidentCommanderToIncident = 98;
        public const int RemoveIncidentCommanderFromIncident = 99;
        public const int AssignInvestigativeLeadsCoordinatorToIncident = 100;
        public const int RemoveInvestigativeLeadsCoordinatorFromIncident = 101;
        public const int AssignFieldOfficerToIncident = 102;
        public const int RemoveFieldOfficerFromIncident = 103;
        public const int AssignTiplineOperatorToIncident = 104;
        public const int RemoveTiplineOperatorFromIncident = 105;
        /// <summary>
        /// Custom-role bits 106 to 112 cover the roles themselves, their permission sets and their
        /// membership. AddPermissionToCustomRole (109) and RemovePermissionFromCustomRole (110)
        /// govern changes to other bits, yet they are ordinary positions in the same string.
        /// </summary>
        public const int CreateCustomRole = 106;
        public const int EditCustomRole = 107;
        public const int DeleteCustomRole = 108;
        public const int AddPermissionToCustomRole = 109;
        public const int RemovePermissionFromCustomRole = 110;
        public const int AssignUserToRole = 111;
        public const int RemoveUserFromRole = 112;
        public const int EditIncident = 113;
        public const int DeleteIncident = 114;
        public const int ViewTiplineOperatorInstructions = 115;
        public const int EditTiplineOperatorInstructions = 116;
        public const int ViewTiplineOperatorMarqueeText = 117;
        public const int EditTiplineOperatorMarqueeText = 118;
        public const int AssignOtherOfficerToIncident = 119;
        public const int RemoveOtherOfficerFromIncident = 120;
        /// <summary>
        /// Tipline keyword bits run add, edit, delete, then view (121 to 124). The instruction and
        /// marquee pairs just above put view before edit (115/116 and 117/118), so the order within
        /// a group is not uniform.
        /// </summary>
        public const int AddTiplineKeywords = 121;
        public const int EditTiplineKeywords = 122;
        public const int DeleteTiplineKeywords = 123;
        public const int ViewTiplineKeywords = 124;
        /// <summary>
        /// ViewAnnotatedMap is the last entry, 125, so CaptinPermissions.Length is 126. A new
        /// permission would take 126 and needs its name appended after "View Annotated Map".
        /// </summary>
        public const int ViewAnnotatedMap = 125;
    }
}
