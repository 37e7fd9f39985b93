using ZaltaTo.Captin.Infrastructure.Data;
using System;
using System.Linq;

namespace ZaltaTo.Captin.Domain
{
    public class Role : BaseEntity<Guid>
    {
        public string Name { get; set; }
        public BitString PermissionMask { get; set; }
        public Guid? AgencyId { get; set; }

        public Role() { }

        public bool IsDefaultRole
        {
            // Derived from Name on every read, so renaming a role changes it.
            get { return CaptinConstants.DefaultRoles.Contains(Name); }
        }

        public static Role Create(string name, BitString permissionMask, Guid agencyId)
        {
            //if they create a role with the same name as an existing default role, we should not allow
            if (CaptinConstants.DefaultRoles.Contains(name))
            {
                // Returns null instead of throwing when the name matches a default role, so
                // callers must check the result.
                return null;
            }

            return new Role { Id = Guid.NewGuid(), Name = name, PermissionMask = permissionMask, AgencyId = agencyId };
        }

        /// <summary>
        /// Adds a permission for the role
        /// </summary>
        /// <param name="permission"></param>
        public Role AddPermission(Permission permission)
        {
            //only update mask if the role doesnt have that permission
            if ((PermissionMask & permission.Mask) != permission.Mask)
            {
                PermissionMask |= permission.Mask;
            }

            return this;
        }

        /// <summary>
        /// Removes a permission for the role
        /// </summary>
        /// <param name="permission"></param>
        public Role RemovePermission(Permission permission)
        {
            //only update mask if the role has that permission
            if ((PermissionMask & permission.Mask) == permission.Mask)
            {
                PermissionMask &= ~permission.Mask;
            }

            return this;
        }
    }
}
