/*
 * Describes one permission: a name, a BitString mask, the module it belongs to, its identifier and
 * an IsSelected flag. Name, Mask and IsSelected raise change notifications on every assignment,
 * while Module and PermissionId do not. The constructor stamps CreatedDateTime with the current
 * UTC time, and any later assignment replaces it.
 */
using System;
using ZaltaTo.Captin.Infrastructure.Data;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Permissions
{
    [Preserve (AllMembers = true)]
    public class Permission : BaseModel
    {
        private string name;
        private BitString mask;
        private bool isSelected;

        public Permission ()
        {
            CreatedDateTime = DateTime.UtcNow;
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                OnPropertyChanged ("Name");
            }
        }

        public BitString Mask
        {
            get
            {
                return mask;
            }

            set
            {
                mask = value;
                OnPropertyChanged ("Mask");
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                isSelected = value;
                OnPropertyChanged ("IsSelected");
            }
        }

        public Module Module
        {
            get;
            set;
        }

        public Guid PermissionId
        {
            get;
            set;
        }
    }
}
