/*
 * Holds one invitation from a sender agency to a receiver agency, with a free-text description and
 * a status whose changes are announced through OnPropertyChanged.
 */
using System;

namespace ZaltaTo.Captin.Models.Agency
{
    public class InviteAgency : BaseModel
    {
        public InviteAgency()
        {
            // Sets CreatedDateTime to the current UTC time at construction; any later assignment
            // replaces it.
            CreatedDateTime = DateTime.UtcNow;
        }
        public Agency SenderAgency { get; set; }
        
        public Guid SenderAgencyId { get; set; }
        
        public Agency RecieverAgency { get; set; }
        
        public Guid RecieverAgencyId { get; set; }

        public String Description { get; set; }

        private InviteAgencyStatus inviteAgencyStatus;
        
        public InviteAgencyStatus InviteAgencyStatus
        {
            get
            {
                return inviteAgencyStatus;
            }
            set
            {
                // The value is stored before the notification, so listeners read the new value.
                // The notification fires even when the value is unchanged, and the name string
                // must be kept in step if the property is renamed.
                inviteAgencyStatus = value;
                OnPropertyChanged("InviteAgencyStatus");
            }
        }
    }
}
