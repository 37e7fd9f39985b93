/*
 * Holds a single category name that Guid-keyed leads can reference.
 */
using System;

namespace ZaltaTo.Captin.Domain
{
    public class LeadCategory : BaseEntity<Guid>
    {  
        public string Name { get; set; }

        public LeadCategory()
        {

        }
    }
}
