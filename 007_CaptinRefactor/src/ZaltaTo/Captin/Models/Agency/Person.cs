/*
 * Describes a person with contact details and a display name that is rebuilt from the name parts
 * on every read.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Agency
{
    [Preserve(AllMembers = true)]
    public class Person
    {
        public Person()
        {

        }
        public Guid Id { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string Name
        {
            get { return GetName(); }
        }

        public string Title { get; set; }

        public string Email { get; set; }

        public string CellPhone { get; set; }

        /// <summary>
        /// Joins the parts with single spaces and skips a null or empty middle or last name, so
        /// "A", null, "C" gives "A C". A null FirstName makes the result start with a space,
        /// because C# concatenation treats null as empty; if all three parts are null, the result
        /// is null.
        /// </summary>
        private string GetName()
        {
            string name = FirstName;

            if (!string.IsNullOrEmpty(MiddleName))
            {
                name += " " + MiddleName;
            }

            if (!string.IsNullOrEmpty(LastName))
            {
                name += " " + LastName;
            }

            return name;
        }
    }
}
