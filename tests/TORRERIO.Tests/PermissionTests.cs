/*
 * Checks that a role's permission mask, built on the server from permission names, grants the same
 * rights when the client reads it. RolesWithAllPermissionsRegistered registers every name in
 * CaptinPermissions so that masks and default roles can be built. ReadOnClient passes each mask
 * through JSON serialization and back before AgentPermissions.Initialize, so the serialized form
 * is covered too.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Xunit;
using ZaltaTo.Captin.Domain;
using ZaltaTo.Captin.Domain.Permissions;
using ZaltaTo.Captin.Infrastructure.Data;
using ZaltaTo.Captin.Models.Agency;

namespace TORRERIO.Tests
{
    /// <summary>
    /// The permission bits that gate every screen: the server computes a role's mask from the permission names,
    /// the client reads it back through AgentPermissions.
    /// </summary>
    public class PermissionTests
    {
        private static RoleManager RolesWithAllPermissionsRegistered()
        {
            var roles = new RoleManager();
            // Registers every permission name, each under Module.Agency.
            foreach (var name in CaptinConstants.CaptinPermissions)
            {
                roles.PermissionManager.RegisterPermission(name, Module.Agency);
            }
            return roles;
        }

        private static AgentPermissions ReadOnClient(BitString mask)
        {
            var permissions = new AgentPermissions();
            // The serialize-then-deserialize round trip means a BitString that loses bits in JSON
            // would fail these assertions.
            permissions.Initialize(JsonConvert.DeserializeObject<BitString>(JsonConvert.SerializeObject(mask)));
            return permissions;
        }

        [Fact]
        public void FieldOfficerRoleGrantsItsScreensAndNothingElse()
        {
            var roles = RolesWithAllPermissionsRegistered();
            var fieldOfficer = roles.GetCaptinDefaultRoles(Guid.NewGuid())
                .Single(r => r.Name == CaptinConstants.DefaultRoles[CaptinConstants.FieldOfficer]);

            var permissions = ReadOnClient(fieldOfficer.PermissionMask);

            Assert.True(permissions.CanChat);
            Assert.True(permissions.CanViewDigitalBriefing);
            Assert.True(permissions.CanViewLeadsList);
            Assert.False(permissions.CanViewTiplineKeywords);
            Assert.False(permissions.IsSuperUserPermission);
            Assert.False(permissions.CanDeleteIncident);
            Assert.False(permissions.CanCreateAgency);
        }

        [Fact]
        public void SuperUserBitGrantsEveryPermissionAndRemovingAPermissionClearsOnlyItsBit()
        {
            var roles = RolesWithAllPermissionsRegistered();
            var manager = roles.PermissionManager;
            // Permission names joined with "|" yield one mask with both bits set.
            var mask = manager.GetPermissionMask(CaptinConstants.CaptinPermissions[CaptinConstants.Chat] + "|" + CaptinConstants.CaptinPermissions[CaptinConstants.MessageIC]);

            // Names come back with MessageIC before Chat, and the assertion pins that order.
            Assert.Equal(CaptinConstants.CaptinPermissions[CaptinConstants.MessageIC] + "|" + CaptinConstants.CaptinPermissions[CaptinConstants.Chat], manager.GetPermissionsFromMask(mask));
            // Removing Chat from a custom role must clear its bit and leave MessageIC set.
            var role = Role.Create("Custom", mask, Guid.NewGuid()).RemovePermission(manager.GetPermission(CaptinConstants.CaptinPermissions[CaptinConstants.Chat]));
            var permissions = ReadOnClient(role.PermissionMask);
            Assert.False(permissions.CanChat);
            Assert.True(permissions.CanMessageIC);

            var superUser = BitString.Create(64);
            // A 64-bit mask with only bit 0 set acts as the super-user bit and grants permissions
            // such as CanDeleteIncident.
            superUser.SetBit(0);
            Assert.True(ReadOnClient(superUser).CanDeleteIncident);
            // A zero-length mask grants nothing.
            Assert.False(ReadOnClient(BitString.Create(0)).CanChat);
        }
    }
}
