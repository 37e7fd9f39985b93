/*
 * Describes a role with a name, an optional owning agency identifier and a BitString permission
 * mask, and stamps CreatedDateTime with the current UTC time on construction.
 */
using System;
using System.Linq;
using ZaltaTo.Captin.Infrastructure;
using ZaltaTo.Captin.Infrastructure.Data;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Permissions
{
	[Preserve (AllMembers = true)]
    public class Role : BaseModel
    {
        public Role ()
        {
            CreatedDateTime = DateTime.UtcNow;
        }

        private string roleName;
        public string Name
        {
            get
            {
                return roleName;
            }

            set
            {
                roleName = value;
                OnPropertyChanged ("Name");
            }
        }

        /// <summary>
        /// Has no stored value; every read checks the current Name against
        /// CaptinConstants.DefaultRoles. Renaming a role changes the result at once, but no change
        /// notification is raised for IsDefaultRole itself.
        /// </summary>
        public bool IsDefaultRole
        {
            get
            {
                return CaptinConstants.DefaultRoles.Contains (Name);
            }
        }

        /// <summary>
        /// Null when no owning agency is set.
        /// </summary>
        public Guid? AgencyId { get; set; }

        private BitString permissionMask;

        public BitString PermissionMask
        {
            get
            {
                return permissionMask;
            }

            set
            {
                permissionMask = value;
                OnPropertyChanged ("PermissionMask");
            }
        }
    }
}
