/*
 * Models an agent for data binding: identity and contact details, agency, location, roles, welfare
 * status and flags, with most setters raising OnPropertyChanged after storing a value. Name,
 * FirstLastName and Role are built on each read from other properties, so changing their inputs
 * raises no notification for them. The constructor fills the collections and the welfare status,
 * so Role can be read before any data is loaded.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using ZaltaTo.Captin.Models.Message;
using ZaltaTo.Captin.Models.Notifications;
using ZaltaTo.Captin.Models.Location;
using ZaltaTo.Captin.Models.Permissions;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Agency
{
    /// <summary>
    /// Preserve with AllMembers keeps every member from being stripped by the linker, since they
    /// are reached only through binding or serialization.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class Agent : BaseModel
    {
        /// <summary>
        /// A new agent starts as Unresponsive with empty message, notification and role
        /// collections.
        /// </summary>
        public Agent()
        {
            Messages = new ObservableCollection<PrivateMessage>();
            Notifications = new ObservableCollection<Notification>();
            AgentRoles = new ObservableCollection<Role>();
            // The agent stays Unresponsive until something sets AgentWelfareStatus.
            AgentWelfareStatus = OfficerWelfareStatus.Unresponsive;
        }

        private bool isGroupAdmin;
        public bool IsGroupAdmin
        {
            get { return isGroupAdmin; }
            set
            {
                isGroupAdmin = value;
                OnPropertyChanged();
            }
        }

        private string name;
        private string fullName;
        public string FullName
        {
            get { return fullName; }
            set
            {
                fullName = value;
                // Runs the agency-name composition each time the full name changes, and again from
                // the Agency setter.
                GetAgencyandOfficerName();
                OnPropertyChanged();
            }
        }

        private string firstName;
        public string FirstName
        {
            get { return firstName; }
            set
            {
                firstName = value;
                OnPropertyChanged();
            }
        }

        public string MiddleName { get; set; }

        private string lastName;
        public string LastName
        {
            get { return lastName; }
            set
            {
                lastName = value;
                OnPropertyChanged();
            }
        }

        public string Name
        {
            // Built from the name parts on each read rather than from the stored field.
            get { return GetName(); }
            set
            {
                name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read-only and computed, so it raises no change notification of its own when FirstName or
        /// LastName change.
        /// </summary>
        public string FirstLastName
        {
            get { return GetFirstLastName(); }
        }

        public string Title { get; set; }
        public string Email { get; set; }

        private string cellPhone;
        public string CellPhone
        {
            get { return cellPhone; }
            set
            {
                cellPhone = value;
                OnPropertyChanged();
            }
        }

        private string profileImageUri;
        public string ProfileImageUri
        {
            get { return profileImageUri; }
            set
            {
                profileImageUri = value;
                OnPropertyChanged();
            }
        }

        private bool isonline;
        public bool IsOnline
        {
            get { return isonline; }
            set
            {
                isonline = value;
                OnPropertyChanged();
            }
        }

        public bool IsTemporaryPassword { get; set; }
        public string About { get; set; }

        private Agency agency;
        public Agency Agency
        {
            get { return agency; }
            set
            {
                agency = value;
                GetAgencyandOfficerName();
                OnPropertyChanged();
            }
        }

        public Guid? AgencyID { get; set; }

        private GeoPosition location;
        public GeoPosition Location
        {
            get { return location; }
            set
            {
                location = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shares the location field with Location but raises no change notification, so the
        /// position can change without bound views being told.
        /// </summary>
        public GeoPosition LocationNoUpdate
        {
            get { return location; }
            set
            {
                location = value;
            }
        }

        public ObservableCollection<PrivateMessage> Messages { get; set; }

        public ObservableCollection<Notification> Notifications { get; set; }

        private ObservableCollection<Role> agentRoles;
        public ObservableCollection<Role> AgentRoles
        {
            get
            {
                return agentRoles;
            }
            set
            {
                agentRoles = value;
                OnPropertyChanged();
            }
        }

        private OfficerWelfareStatus agentWelfareStatus;
        public OfficerWelfareStatus AgentWelfareStatus
        {
            get { return agentWelfareStatus; }
            set
            {
                agentWelfareStatus = value;
                OnPropertyChanged();
            }
        }

        private string role;
        public string Role
        {
            get
            {
                // Null roles are skipped; the LINQ calls need AgentRoles itself to be non-null,
                // which the constructor provides until the setter replaces it.
                var roleNames = AgentRoles.Where(r => r != null).Select(r => r.Name).ToList();
                if (roleNames.Any())
                {
                    // For example, roles named Admin and Dispatcher give "Admin, Dispatcher".
                    return String.Join(", ", roleNames);
                }
                return String.Empty;
            }
            set
            {
                role = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Joins the non-empty name parts with single spaces. A null FirstName counts as empty in
        /// the concatenation, so FirstName null and LastName "Lee" give " Lee" with a leading
        /// space.
        /// </summary>
        private string GetName()
        {
            string ret = FirstName;
            if (!string.IsNullOrEmpty(MiddleName))
            {
                ret = ret + " " + MiddleName;
            }
            if (!string.IsNullOrEmpty(LastName))
            {
                ret = ret + " " + LastName;
            }
            return ret;
        }

        /// <summary>
        /// Same joining as GetName but leaves out the middle name, so "Ann", "Marie", "Lee" give
        /// "Ann Lee".
        /// </summary>
        private string GetFirstLastName()
        {
            string ret = FirstName;
            if (!string.IsNullOrEmpty(LastName))
            {
                ret = ret + " " + LastName;
            }
            return ret;
        }

        private bool isFieldOfficer;
        public bool IsFieldOfficer
        {
            get { return isFieldOfficer; }
            set
            {
                isFieldOfficer = value;
                OnPropertyChanged();
            }
        }

        private string agencyOfficerName;
        public string AgencyOfficerName
        {
            get { return agencyOfficerName; }
            set
            {
                agencyOfficerName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Adds the agency name after a hyphen only for field officers whose agency has a non-empty
        /// name. For example, FullName "Ann Lee" with agency "North" gives "Ann Lee-North", and a
        /// non-field officer gets "Ann Lee".
        /// </summary>
        private string GetAgencyandOfficerName()
        {
            string ret = FullName;
            // IsFieldOfficer is read as it stands at call time, and its own setter does not rerun
            // this method.
            if (Agency != null && !string.IsNullOrEmpty(Agency.Name) && IsFieldOfficer)
            {
                ret = ret + "-" + Agency.Name;
            }

            return ret;
        }

        private bool isLocked;
        public bool IsLocked
        {
            get { return isLocked; }
            set
            {
                isLocked = value;
                OnPropertyChanged();
            }
        }
    }
}
