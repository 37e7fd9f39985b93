/*
 * Basic contact record: name parts, a separate FullName, a title, an email and a cell phone.
 */
namespace ZaltaTo.Captin.Domain
{
    using System;

    public class Person : BaseEntity<Guid>
    {
        public Person()
        {
            this.CreatedDateTime = DateTime.UtcNow;
        }

        public String FirstName { get; set; }

        public String MiddleName { get; set; }

        public String LastName { get; set; }

        /// <summary>
        /// Stored on its own; nothing here builds it from the name parts, so callers must keep the
        /// two consistent.
        /// </summary>
        public String FullName { get; set; }

        public String Title { get; set; } // e.g. gentleman, gentlewoman, sir, madame, doctor, etc.

        public String Email { get; set; }

        public String CellPhone { get; set; }
    }
}
