/*
 * Describes one named permission with its Guid, BitString mask and Module; the two Create
 * factories are the usual way to build one.
 */
using System;
using ZaltaTo.Captin.Domain.Permissions;
using ZaltaTo.Captin.Infrastructure.Data;

namespace ZaltaTo.Captin.Domain
{
    public class Permission
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public BitString Mask { get; set; }
        public Module Module { get; set; }

        /// <summary>
        /// Gives each call a new random Guid, while the other overload takes the Id from the
        /// caller.
        /// </summary>
        public static Permission Create(string name, BitString mask, Module module)
        {
            return Create(Guid.NewGuid(), name, mask, module);
        }

        public static Permission Create(Guid permissionId, string name, BitString mask, Module module)
        {
            return new Permission { Id = permissionId, Name = name, Mask = mask, Module = module };
        }
    }
}
