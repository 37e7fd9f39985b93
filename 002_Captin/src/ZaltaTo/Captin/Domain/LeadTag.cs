/*
 * Holds a tag string with its own Guid key. It does not derive from BaseEntity.
 */
using System;

namespace ZaltaTo.Captin.Domain
{
    public class LeadTag
    {
        public Guid LeadTagId { get; set; }
        public string Tag { get; set; }
        public LeadTag()
        {
        }
    }
}
