/*
 * Keeps an in-memory registry of named permissions, each given its own single-bit flag, and
 * converts between pipe-separated permission names and combined BitString masks.
 * RegisterPermission asks FindUnusedMaskFlag for the lowest flag that no listed permission owns,
 * stores the new Permission and ORs the flag into RegisteredBitMasks. UnregisterPermission clears
 * that flag again, so the field and the Permissions list change together. GetPermissionMask and
 * GetPermissionsFromMask resolve names and flags through the two GetPermission overloads.
 * GetCaptinPermissions fills a manager with the application's fixed list, and the generator
 * methods print that list as source text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZaltaTo.Captin.Infrastructure.Data;
using ZaltaTo.Captin.Domain.Permissions;

namespace ZaltaTo.Captin.Domain
{
    public class PermissionManager
    {
        /// <summary>
        /// Holds the registered permissions in the order they were added. When entries come only
        /// through RegisterPermission, names are unique and no two masks are equal, which both
        /// GetPermission overloads depend on because they use SingleOrDefault.
        /// </summary>
        public List<Permission> Permissions { get; set; }

        /// <summary>
        /// The combined bit mask of all registered permissions
        /// </summary>
        public BitString RegisteredBitMasks { get; set; }

        public PermissionManager()
        {
            Permissions = new List<Permission>();
            // FindUnusedMaskFlag sizes its probe flag and its loop from this mask's Capacity, so
            // the BitString created here bounds how many flags it scans.
            RegisteredBitMasks = BitString.Create(64);
        }

        /// <summary>
        /// Registers a new Permission
        /// </summary>
        /// <param name="permissionName">The Name of the Permission to register</param>
        /// <param name="module">The Module the Permission belongs to</param>
        /// <returns>The bit mask assigned to the Permission</returns>
        public BitString RegisterPermission(string permissionName, Module module)
        {
            // A second registration of the same name, compared case-sensitively under the current
            // culture, is rejected before any flag is used up.
            Permission permission = GetPermission(permissionName);

            if (permission != null)
            {
                throw new System.ArgumentException("The permission [" + permissionName + "] has already been registered for this application.");
            }

            // The flag must be found before the new Permission is added, because
            // FindUnusedMaskFlag treats a flag as taken only when a listed permission owns it. For
            // example, with bits 0, 1 and 2 already registered, the new permission receives bit 3.
            BitString mask = FindUnusedMaskFlag();
            var p = Permission.Create(permissionName, mask, module);
            Permissions.Add(p);
            // Keeps the combined mask in step with the list; GenerateViewModelObject reads these
            // bits to decide how many properties to emit.
            RegisteredBitMasks |= mask;

            return p.Mask;
        }

        /// <summary>
        /// Unregisters a Permission
        /// </summary>
        /// <param name="permissionName">The Name of the Permission to unregister</param>
        public void UnregisterPermission(string permissionName)
        {
            Permission p = GetPermission(permissionName);

            // An unknown name throws ArgumentException instead of being ignored, so callers that
            // expect absence must check with GetPermission first.
            if (p == null)
            {
                throw new System.ArgumentException("The permission [" + permissionName + "] cannot be unregistered as it has not yet been registered for this application.");
            }

            // Clears only this permission's bits and then drops it from the list, which frees its
            // flag. Because FindUnusedMaskFlag scans from bit 0 upward, the next registration
            // reuses the lowest freed flag: removing the owner of bit 1 out of bits 0 to 3 makes
            // the next RegisterPermission call return bit 1.
            RegisteredBitMasks &= ~p.Mask;
            Permissions.Remove(p);
        }

        /// <summary>
        /// Gets a Permission by name
        /// </summary>
        /// <param name="permissionName">The Name of the Permission to get</param>
        /// <returns>A Permission object</returns>
        public Permission GetPermission(string permissionName)
        {
            // Matches the name exactly and case-sensitively under the current culture. Returns
            // null when nothing matches, and SingleOrDefault throws InvalidOperationException if
            // two permissions share the name.
            return Permissions.Where(p => string.Equals(p.Name, permissionName, System.StringComparison.CurrentCulture)).SingleOrDefault();
        }

        /// <summary>
        /// Gets a Permission by bit mask
        /// </summary>
        /// <param name="bitMask">The BitMask Value of the Permissions to get</param>
        /// <returns>A Permission object</returns>
        public Permission GetPermission(BitString bitMask) {
            // Compares masks with BitString's == operator. Returns null when no mask matches, and
            // SingleOrDefault throws InvalidOperationException if several do.
            return Permissions.Where(p => p.Mask == bitMask).SingleOrDefault();
        }

        /// <summary>
        /// From a list of permissions, this method gets all permission masks that have been granted and returns them as a valid bitmask
        /// </summary>
        /// <param name="permissions">An array of non-invalid permissions separated by pipes</param>
        /// <returns>A BitmaskValue</returns>
        public BitString GetPermissionMask(string permissions)
        {
            // Starts from a fresh BitString and ORs in the flag of each recognised name. Names
            // with no registered permission are skipped silently, so input made only of unknown
            // names returns this starting mask unchanged.
            BitString mask = BitString.Create(128);

            // Tokens are ordered by their position in CaptinConstants.CaptinPermissions before
            // lookup. Array.IndexOf gives -1 for names missing from that array, so those sort
            // first, and OrderBy keeps input order among equal keys. A null argument throws
            // NullReferenceException from Split. For example, "Super User|Delete Agency" on a
            // manager filled by GetCaptinPermissions sets bits 0 and 2.
            foreach (string strPermission in permissions.Split('|').OrderBy(x => System.Array.IndexOf(CaptinConstants.CaptinPermissions, x)).ToArray())
            {
                Permission permission = GetPermission(strPermission);

                if (permission != null)
                {
                    mask |= permission.Mask;
                }
            }

            return mask;
        }

        /// <summary>
        /// Finds the next available bitmask
        /// </summary>
        /// <returns>The next availabe bitmask</returns>
        private BitString FindUnusedMaskFlag()
        {
            // The probe starts as a one-bit flag at bit 0 with the same Capacity as the combined
            // mask and moves up one place per iteration, so flags are tried from lowest to
            // highest.
            BitString testFlag = BitString.Create(RegisteredBitMasks.Capacity);
            testFlag.SetBit(0);

            for (var i = 0; i < RegisteredBitMasks.Capacity; i++)
            {
                // A flag counts as free when no listed permission's mask equals it;
                // RegisteredBitMasks itself is not consulted here.
                Permission permission = GetPermission(testFlag);

                //hooray! its unused, we can use this flag
                if (permission == null)
                {
                    return testFlag;
                }

                //crud! that flag has been used, check to make sure the very next flag isn't
                testFlag <<= 1;
            }

            testFlag.SetBit(RegisteredBitMasks.Capacity);
            return testFlag;
        }

        /// <summary>
        /// This method will generate a permission set from a permission bit mask
        /// </summary>
        /// <param name="mask">The bit mask of assigned permissions</param>
        /// <returns>A string of permissions separated by a pipe</returns>
        public string GetPermissionsFromMask(BitString mask)
        {
            // Builds the pipe-separated name list that GetPermissionMask can read back into the
            // registered part of the same mask.
            StringBuilder sb = new StringBuilder();
            BitString testFlag = BitString.Create(mask.Capacity);
            testFlag.SetBit(0);

            for (var i = 0; i < mask.Capacity; i++)
            {
                Permission permission = GetPermission(testFlag);

                // A name is written only when the mask has bit i set and some permission owns the
                // single-bit flag at that position, so set bits without a registered owner are
                // dropped. Names come out ordered by bit position: bits 0 and 2 on a manager
                // filled by GetCaptinPermissions give "Super User|Delete Agency", and a mask with
                // no set bits gives an empty string.
                if (permission != null && mask.IsBitSet(i))
                {
                    // The separator goes only between names, so the result has no leading or
                    // trailing pipe.
                    if (sb.Length > 0)
                    {
                        sb.Append("|");
                    }

                    sb.Append(permission.Name);
                }

                // The probe advances on every iteration, including skipped ones, so that it stays
                // on bit index i.
                testFlag <<= 1;
            }

            return sb.ToString();
        }

        #region "Used to Generate Seed Data"
        /// <summary>
        /// This method is used in compliation of a test exe to generate seed data
        /// </summary>
        /// <returns>User permissions</returns>
        public string GenerateSeedData()
        {
            StringBuilder results = new StringBuilder();

            foreach (Permission p in Permissions)
            {
                // Writes one tab-indented, quoted, comma-terminated line per permission, in list
                // order, shaped as an element of a C# string array. Each "\\t" piece is written as
                // a backslash followed by t, so the Id, name and mask become tab-separated only
                // once the output is compiled as a string literal.
                results.AppendLine("\t\t\t\"" + p.Id.ToString() + "\\t" + p.Name + "\\t" + p.Mask.ToString() + "\",");
            }

            return results.ToString();
        }

        /// <summary>
        /// This method is used in compliation of a test exe, not done in the final product!
        /// </summary>
        /// <returns>PermissionViewModel Object</returns>
        public string GenerateViewModelObject()
        {
            StringBuilder results = new StringBuilder();

            results.AppendLine("BitString UserPermissions { get; set; }");
            int i = 0;
            BitString testFlag = BitString.Create(64);
            testFlag.SetBit(0);

            // Stops at the first clear bit of RegisteredBitMasks, so only the unbroken run of
            // flags starting at bit 0 is printed. If an unregistration has left a gap, permissions
            // above the gap are omitted. The probe starts at bit 0 and shifts with i, so it stays
            // on the same position.
            for (; RegisteredBitMasks.IsBitSet(i); i++)
            {
                Permission permission = GetPermission(testFlag);
                // Each property name is "Is" for Super User and "Can" otherwise, followed by the
                // permission name with spaces and hyphens removed, & turned into And, and Reopen
                // turned into ReOpen. For example, "Re-open Lead" becomes CanReOpenLead and "Notes
                // & Docs" becomes CanNotesAndDocs. The getter tests whether ANDing UserPermissions
                // with the mask gives the mask back.
                results.AppendLine(string.Format("\t\tpublic bool {0}{1} {{ get {{ return ((UserPermissions & BitString.ParseBitString(\"{2}\")) == BitString.ParseBitString(\"{3}\")); }}", permission.Name == "Super User" ? "Is" : "Can", permission.Name.Replace(" ", "").Replace("&", "And").Replace("-", "").Replace("Reopen", "ReOpen"), permission.Mask.ToString(), permission.Mask.ToString()));
                testFlag <<= 1;
            }

            return results.ToString();
        }
        #endregion

        #region "Captin Permissions"
        /// <summary>
        /// Adds the Captin permissions to the PermissionManager which is injected as a Dependency into the Repository layer
        /// All bitmasks are unassigned, but associated with a module!
        /// </summary>
        /// <param name="manager">The library initializing the Captin Library</param>
        /// <returns>A complete alter-Captin permissions object</returns>
        public static PermissionManager GetCaptinPermissions(PermissionManager manager)
        {
            // Registers 127 permissions in a fixed order. On a fresh manager each call takes the
            // next free flag, so Super User gets bit 0, Create Agency bit 1, and so on. Inserting,
            // removing or reordering a line shifts the flag of every permission registered after
            // it, so masks saved under one ordering no longer name the same permissions. A manager
            // that already holds one of these names throws ArgumentException at that name, leaving
            // the earlier ones registered.
            manager.RegisterPermission("Super User", Module.Application);
            manager.RegisterPermission("Create Agency", Module.Agency);
            manager.RegisterPermission("Delete Agency", Module.Agency);
            manager.RegisterPermission("Edit Agency Details", Module.Agency);
            manager.RegisterPermission("Add User", Module.User);
            manager.RegisterPermission("Edit User", Module.User);
            manager.RegisterPermission("Delete User", Module.User);
            manager.RegisterPermission("Reset User Password", Module.User);
            manager.RegisterPermission("Unlock User", Module.User);
            manager.RegisterPermission("Lock User", Module.User);
            manager.RegisterPermission("Create Incident Response Template", Module.Configuration);
            manager.RegisterPermission("Edit Incident Response Template", Module.Configuration);
            manager.RegisterPermission("Delete Incident Response Template", Module.Configuration);
            manager.RegisterPermission("Create Agency Team", Module.Configuration);
            manager.RegisterPermission("Edit Agency Team", Module.Configuration);
            manager.RegisterPermission("Delete Agency Team", Module.Configuration);
            manager.RegisterPermission("Assign Member to Agency Team", Module.Configuration);
            manager.RegisterPermission("Remove Member from Agency Team", Module.Configuration);
            manager.RegisterPermission("Create Agency Team Investigative Team", Module.Configuration);
            manager.RegisterPermission("Edit Agency Team Investigative Team", Module.Configuration);
            manager.RegisterPermission("Delete Agency Team Investigative Team", Module.Configuration);
            manager.RegisterPermission("Assign Member to Agency Team Investigative Team", Module.Configuration);
            manager.RegisterPermission("Remove Member from Agency Team Investigative Team", Module.Configuration);
            manager.RegisterPermission("Invite Cooperating Agency", Module.Configuration);
            manager.RegisterPermission("Accept Cooperating Agency Invitation", Module.Configuration);
            manager.RegisterPermission("Reject Cooperating Agency Invitation", Module.Configuration);
            manager.RegisterPermission("Cancel Pending Cooperating Agency Invitation Request", Module.Configuration);
            manager.RegisterPermission("Cancel Cooperation Agreement", Module.Configuration);
            manager.RegisterPermission("Create Incident", Module.Incident);
            manager.RegisterPermission("Create Digital Briefing", Module.Brief);
            manager.RegisterPermission("Edit Digital Briefing", Module.Brief);
            manager.RegisterPermission("Delete Digital Briefing", Module.Brief);
            manager.RegisterPermission("Create Digital Briefing Update", Module.Brief);
            manager.RegisterPermission("Edit Digital Briefing Update", Module.Brief);
            manager.RegisterPermission("Delete Digital Briefing Update", Module.Brief);
            manager.RegisterPermission("Close Incident", Module.Incident);
            manager.RegisterPermission("Request Outside Agency Team", Module.Incident);
            manager.RegisterPermission("Remove Outside Agency Team", Module.Incident);
            manager.RegisterPermission("Expand Cooperating Agency Involvement", Module.Incident);
            manager.RegisterPermission("Contract Cooperating Agency Involvement", Module.Incident);
            manager.RegisterPermission("Initiate Officer Welfare Check", Module.Incident);
            manager.RegisterPermission("Terminate Officer Welfare Check", Module.Incident);
            manager.RegisterPermission("Incident Commander Role Messaging", Module.Incident);
            manager.RegisterPermission("View Lead Kanban Chart", Module.Lead);
            manager.RegisterPermission("Close Tip", Module.Lead);
            manager.RegisterPermission("Promote Tip to Lead", Module.Lead);
            manager.RegisterPermission("Create Lead", Module.Lead);
            manager.RegisterPermission("Edit Lead", Module.Lead);
            manager.RegisterPermission("Delete Lead", Module.Lead);
            manager.RegisterPermission("Close Lead", Module.Lead);
            manager.RegisterPermission("Re-open Lead", Module.Lead);
            manager.RegisterPermission("Create Investigative Team", Module.Lead);
            manager.RegisterPermission("View Investigative Teams List", Module.Lead);
            manager.RegisterPermission("Assign Officer to Investigative Team", Module.Lead);
            manager.RegisterPermission("Remove Officer from Investigative Team", Module.Lead);
            manager.RegisterPermission("Assign Lead to Investigative Team", Module.Lead);
            manager.RegisterPermission("Remove Lead from Investigative Team", Module.Lead);
            manager.RegisterPermission("View Leads List", Module.Lead);
            manager.RegisterPermission("View Investigative Team List", Module.Lead);
            manager.RegisterPermission("Investigative Lead Coordinator Role Messaging", Module.Lead);
            manager.RegisterPermission("View Assigned Leads List", Module.Lead);
            manager.RegisterPermission("View Lead", Module.Lead);
            manager.RegisterPermission("Submit Lead for Review", Module.Lead);
            manager.RegisterPermission("Establish Crime Scene", Module.CrimeScence);
            manager.RegisterPermission("Close Crime Scene", Module.CrimeScence);
            manager.RegisterPermission("Add Evidence", Module.Evidence);
            manager.RegisterPermission("Edit Evidence", Module.Evidence);
            manager.RegisterPermission("Delete Evidence", Module.Evidence);
            manager.RegisterPermission("Notes & Docs", Module.Notes);
            manager.RegisterPermission("Officer Welfare Check Participant", Module.WelfareCheck);
            manager.RegisterPermission("View Investigative Team", Module.Lead);
            manager.RegisterPermission("Create Tip", Module.Tip);
            manager.RegisterPermission("Edit Tip", Module.Tip);
            manager.RegisterPermission("Delete Tip", Module.Tip);
            manager.RegisterPermission("View Tip List", Module.Tip);
            manager.RegisterPermission("View Incident List", Module.Incident);
            manager.RegisterPermission("View Active Incident(s)", Module.Incident);
            manager.RegisterPermission("View Incident Details", Module.Incident);
            manager.RegisterPermission("View Officer Map", Module.Map);
            manager.RegisterPermission("View Investigative Teams Map", Module.Map);
            manager.RegisterPermission("View Officer Welfare Check Map", Module.Map);
            manager.RegisterPermission("View Evidence Map", Module.Map);
            manager.RegisterPermission("View Investigative Leads Map", Module.Map);
            manager.RegisterPermission("View Crime Scene Map", Module.Map);
            manager.RegisterPermission("View Digital Briefing", Module.Brief);
            manager.RegisterPermission("View Message List", Module.Communication);

            manager.RegisterPermission("Create Message", Module.Communication);
            manager.RegisterPermission("Edit Message", Module.Communication);
            manager.RegisterPermission("Delete Message", Module.Communication);
            manager.RegisterPermission("View Directory", Module.Communication);
            manager.RegisterPermission("Place Phone Call via Directory", Module.Communication);
            manager.RegisterPermission("Message IC", Module.MessageIC);
            manager.RegisterPermission("Bug Report", Module.BugReport);
            manager.RegisterPermission("Chat", Module.Communication);
            manager.RegisterPermission("Live Tips Feed", Module.Other);
            manager.RegisterPermission("Live Digital Artifacts Feed", Module.Other);
            manager.RegisterPermission("Live Comment to IC Feed", Module.Other);
            manager.RegisterPermission("Live Notes and Docs Feed", Module.Other);
            manager.RegisterPermission("Assign Incident Commander to Incident", Module.Incident);
            manager.RegisterPermission("Remove Incident Commander from Incident", Module.Incident);
            manager.RegisterPermission("Assign Investigative Leads Coordinator to Incident", Module.Incident);
            manager.RegisterPermission("Remove Investigative Leads Coordinator from Incident", Module.Incident);
            manager.RegisterPermission("Assign Field Officer to Incident", Module.Incident);
            manager.RegisterPermission("Remove Field Officer from Incident", Module.Incident);
            manager.RegisterPermission("Assign Tipline Operator to Incident", Module.Incident);
            manager.RegisterPermission("Remove Tipline Operator from Incident", Module.Incident);
            manager.RegisterPermission("Create Custom Role", Module.Configuration);
            manager.RegisterPermission("Edit Custom Role", Module.Configuration);
            manager.RegisterPermission("Delete Custom Role", Module.Configuration);
            manager.RegisterPermission("Add Permission to Custom Role", Module.Configuration);
            manager.RegisterPermission("Remove Permission from Custom Role", Module.Configuration);
            manager.RegisterPermission("Assign User to Role", Module.User);
            manager.RegisterPermission("Remove User from Role", Module.User);
            manager.RegisterPermission("Edit Incident", Module.Incident);
            manager.RegisterPermission("Delete Incident", Module.Incident);
            manager.RegisterPermission("View Tipline Operator Instructions", Module.Tip);
            manager.RegisterPermission("Edit Tipline Operator Instructions", Module.Tip);
            manager.RegisterPermission("View Tipline Operator Marquee Text", Module.Tip);
            manager.RegisterPermission("Edit Tipline Operator Marquee Text", Module.Tip);
            manager.RegisterPermission("Assign Other Officer to Incident", Module.Incident);
            manager.RegisterPermission("Remove Other Officer from Incident", Module.Incident);
            manager.RegisterPermission("Add Tipline Keywords", Module.Tip);
            manager.RegisterPermission("Edit Tipline Keywords", Module.Tip);
            manager.RegisterPermission("Delete Tipline Keywords", Module.Tip);
            manager.RegisterPermission("View Tipline Keywords", Module.Tip);
            manager.RegisterPermission("View Annotated Map", Module.Map);
            manager.RegisterPermission("View Grid Map", Module.Map);
            // Returns the same instance that was passed in, now holding the added permissions.
            return manager;
        }
        #endregion
    }
}
